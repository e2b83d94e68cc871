/*
 * Read-only view of one pack's configuration: host identity, revision and size counters, and an
 * array of platforms, each giving its module and processor type and its files' revision info.
 */
namespace QuataTro.Automation
{
	public interface IAcfgConfigPackInfo
	{
		string HostName { get; }
		uint HostAddress { get; }
		string ActiveModuleType { get; }
		uint ManifestSize { get; }
		uint ConfigCompatCode { get; }
		uint ConfigMajorRev { get; }
		uint ConfigMinorRev { get; }
		uint ConfigSize { get; }
		uint ParamRev { get; }
		uint ParamSize { get; }
		IAcfgPackPlatformInfo[] Platforms { get; }
	}

	public interface IAcfgPackPlatformInfo
	{
		string ModuleType { get; }
		string ProcessorType { get; }
		IRevInfo[] Files { get; }
	}
}
