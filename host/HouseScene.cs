/// <summary>
/// The scene "BurkesHouse": the house around Progression (empty for now).
/// </summary>
public static class HouseScene
{
    public static void Build()
    {
    }
}
