/// <summary>
/// Portal record that Floor searches by target floor or by entrance node.
/// </summary>
[System.Serializable]
public class FloorPortal {
	public Floor to;
	public MonsterNode from;
	public MonsterNode teleportTo;
}
