// Stand-in for OpenNETCF.Win32.Registry and RegistryKey of the OpenNETCF Smart Device Framework.
// It hands on to Mono's Microsoft.Win32.Registry, which keeps its keys in files
// (MONO_REGISTRY_PATH moves them); a key that isn't there gives null.
namespace OpenNETCF.Win32
{
	public class Registry
	{
		public static readonly RegistryKey LocalMachine = new RegistryKey(Microsoft.Win32.Registry.LocalMachine);
	}

	public class RegistryKey
	{
		private Microsoft.Win32.RegistryKey key;

		internal RegistryKey(Microsoft.Win32.RegistryKey key)
		{
			this.key = key;
		}

		private static RegistryKey Wrap(Microsoft.Win32.RegistryKey key)
		{
			return key == null ? null : new RegistryKey(key);
		}

		public RegistryKey OpenSubKey(string name)
		{
			return Wrap(key.OpenSubKey(name));
		}

		public RegistryKey OpenSubKey(string name, bool writable)
		{
			return Wrap(key.OpenSubKey(name, writable));
		}

		public RegistryKey CreateSubKey(string name)
		{
			return Wrap(key.CreateSubKey(name));
		}

		public object GetValue(string name)
		{
			return key.GetValue(name);
		}

		// The device's registry keeps a value as soon as it is set, so it is written out at once.
		public void SetValue(string name, object value)
		{
			key.SetValue(name, value);
			key.Flush();
		}
	}
}
