using UnityEngine;

/// <summary>
/// Plays sounds when called from animation events
/// Attached to all objects that need sound events (currently some monsters, floops, switches )
/// all sound events assumend to be played in 3D
/// </summary>

public class SoundEvent : MonoBehaviour
{
	//AnimationEvent e.stringParameter gives the name of the sound to play

	void PlaySound( AnimationEvent e )
	{
		//Only play sounds if our game manager is ready to go
		if ( !Progression.instance )
		{
			return;
		}

		//Only play sounds when night manager is up
		if ( Progression.instance.GetNight() == null )
		{
			return;
		}

		//Only play sounds when we're a second into the night
		if ( Progression.instance.GetNight().timeOfNight < 1.0f )
		{
			// Skips sounds fired during the first second of the night, as animations settle into
			// their start poses.
			return;
		}

		// The animation event's string names the sound, played in 3D at this object's transform.
		HouseAudio.instance.Play3dSound( e.stringParameter, this.transform );
	}
}
