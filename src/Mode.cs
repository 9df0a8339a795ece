/// <summary>
/// The game mode. SP comes first, so a level started straight from its scene plays the campaign;
/// Story is the same campaign under the name that GameUI reads.
/// </summary>
public enum Mode
{
    SP,
    Story = SP,
    Speed,
    Iron,
    MP,
    LevelCam,
    LevelEditor
}
