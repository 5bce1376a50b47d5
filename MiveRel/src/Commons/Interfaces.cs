namespace MiveRel.Commons
{
    /// <summary>
    /// Closes the app (Android implementation, through DependencyService).
    /// </summary>
    public interface IClosed
    {
        void CloseApp();
    }

    /// <summary>
    /// Plays a sound bundled with the app, named without its .mp3 extension (Android implementation).
    /// </summary>
    public interface IAudio
    {
        void PlayMp3File(string fileName);
    }
}
