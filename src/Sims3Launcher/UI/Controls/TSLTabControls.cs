namespace Sims3Launcher.UI.Controls
{
    public class TSLTabAll : TSLBaseTabControl
    {
    }

    public class TSLTabSims : TSLBaseTabControl
    {
    }

    public class TSLTabLots : TSLBaseTabControl
    {
    }

    public class TSLTabObjects : TSLBaseTabControl
    {
    }

    public class TSLTabPatterns : TSLBaseTabControl
    {
    }

    public class TSLTabVideos : TSLBaseTabControl
    {
    }

    public class TSLTabScreenshots : TSLBaseTabControl
    {
    }
}
