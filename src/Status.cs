/// <summary>
/// Device state: the status byte the radio base answers to GET_HeadbandStatus.
/// </summary>
public enum Status
{
    NULL = 0,
    Game = 1,
    Pause = 2,
    UnPause = 3,
    Stop = 4,
    End = 5,
    Dead = 6,
    CONNECTION_LOST = 7
}
