/// <summary>
/// Where the current attempt stands. Intro comes first: default(State) is read as "before the
/// first attempt". Prerun is the same state as Intro under the name that CurrentLevel.Update reads.
/// </summary>
public enum State
{
    Intro,
    Prerun = Intro,
    Startline,
    Playing,
    Lost,
    Won,
    Other,
    Editor,
    PreCountdown,
    Waiting,
    Autolauncher
}
