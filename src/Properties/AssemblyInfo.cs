using MelonLoader;
using SyringeRewrite;

[assembly: MelonInfo(typeof(Core), BuildInfo.Name, BuildInfo.Version, BuildInfo.Author, BuildInfo.DownloadLink)]
[assembly: MelonGame("Stress Level Zero", "BONEWORKS")]
