namespace Framework
{
    public delegate void LoaderStart(ILoader p_loader, string p_loadingText);
    public delegate void LoaderUpdate(ILoader p_loader, float p_progress, string p_loadingText);
    public delegate void LoaderComplete(ILoader p_loader, string p_loadingText);
    public delegate void OnErrorLoaderTimeOut(ILoader p_loader);

    /// <summary>
    /// A loading step that LoadingScreenWithProgression runs, weighing its progress by Weight.
    /// </summary>
    public interface ILoader
    {
        event LoaderStart m_loadStart;
        event LoaderUpdate m_loadUpdate;
        event LoaderComplete m_loadComplete;

        int Weight { get; }
        bool IsFinished { get; }
        /// <summary>
        /// Whether the finished step succeeded.
        /// </summary>
        bool NoError { get; }

        void StartLoad();
    }
}
