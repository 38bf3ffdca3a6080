/// <summary>
/// The four tiers of levels; each name is also the Resources folder of that tier's level prefabs.
/// </summary>
public enum EMode
{
    Easy,
    Normal,
    Hard,
    VeryHard
}
