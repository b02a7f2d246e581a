// Namespaces that files name only in a using directive; they hold no types.
namespace FirstTimeWizard { }
namespace Sims3Launcher.Store { }
namespace Sims3Launcher.Data { }
namespace Sims3Launcher.Content { }
namespace Sims3Launcher.DAL.Managers { }
namespace Sims3Launcher.Event.EventArgs { }
namespace Sims3Launcher.Util { }
namespace Sims3Launcher.DownloadContent { }
namespace Sims3Launcher.UI.Themes { }
