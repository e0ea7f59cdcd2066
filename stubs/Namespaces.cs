// Stand-in for namespaces the game imports but uses nothing from (C# needs a type to keep a namespace); written for this project.
namespace FastBuffer { internal static class UnusedImportMarker { } }
namespace DEngine { internal static class UnusedImportMarker { } }
namespace Dest.Collision { internal static class UnusedImportMarker { } }
namespace SimpleJSON { internal static class UnusedImportMarker { } }
namespace Bmob { internal static class UnusedImportMarker { } }
namespace Bmob.Listener { internal static class UnusedImportMarker { } }
namespace Bmob.Events { internal static class UnusedImportMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class UnusedImportMarker { } }
namespace UnityEngine.Profiling { internal static class UnusedImportMarker { } }
// SharpZipLib 1.4.2 names it ICSharpCode.SharpZipLib.Checksum; the game imports the old plural name.
namespace ICSharpCode.SharpZipLib.Checksums { internal static class UnusedImportMarker { } }
namespace Spine.Unity.Modules { internal static class UnusedImportMarker { } }
namespace Spine.Unity.Modules.AttachmentTools { internal static class UnusedImportMarker { } }
