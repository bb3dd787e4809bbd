namespace TalreLia
{
    /// <summary>
    /// A settings object that loads its state once, in Init.
    /// </summary>
    public interface IInitializable
    {
        bool IsInitialized { get; }

        void Init();
    }
}
