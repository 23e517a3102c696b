// Namespaces that some files import with a using directive but from which nothing is used.
// They are declared here, empty, so that those using directives resolve.
namespace Analytics { }
namespace Clair { }
namespace Jallerio.Remake.Api { }
namespace Jallerio.Remake.RandomPickup { }
namespace Jallerio.Remake.Util { }
namespace Jallerio.Remake.Utility { }
namespace Jallerio.Scripts.UI.PopUp { }
namespace LPFramework.Scripts.Infrastructure.Managers.Analytics.Firebase { }
namespace LPFramework.Scripts.Presentation.GameAssets.Gacha { }
namespace Nintsuku.Data.Sources { }
namespace Remake.Common { }
namespace Utilities.Jallerio.Social { }
