// Stand-in for Windows Management Instrumentation (System.Management), which lives on the
// Windows host. It answers from the folder that the environment variable WMI_DATA names:
// one file a WMI class (Win32_Processor.txt, the name matched without regard to case),
// one instance a line of Name=Value pairs separated by ';', True and False read as bool.
using System;
using System.Collections;
using System.IO;

namespace System.Management
{
	public class PropertyData
	{
		public object Value { get; internal set; }
	}

	public class PropertyDataCollection
	{
		internal Hashtable values = new Hashtable(StringComparer.OrdinalIgnoreCase);

		public PropertyData this[string propertyName]
		{
			get { return new PropertyData { Value = values[propertyName] }; }
		}
	}

	public class ManagementObject
	{
		private string path;

		public ManagementObject(string path)
		{
			this.path = path;
		}
		internal ManagementObject(PropertyDataCollection properties)
		{
			Properties = properties;
		}
		public PropertyDataCollection Properties { get; private set; }

		public object this[string propertyName]
		{
			get { return Properties[propertyName].Value; }
		}

		// A path such as win32_logicaldisk.deviceid="C:" selects the instance whose property matches.
		public void Get()
		{
			string[] parts = path.Split(new char[] { '.', '=' }, 3);
			string value = parts[2].Trim('"');
			foreach (ManagementObject mo in new ManagementClass(parts[0]).GetInstances())
			{
				if (value.Equals(Convert.ToString(mo[parts[1]]), StringComparison.OrdinalIgnoreCase))
				{
					Properties = mo.Properties;
					return;
				}
			}
			throw new InvalidOperationException("Not found: " + path);
		}
		public void Dispose()
		{
		}
	}

	public class ManagementClass
	{
		private string className;

		public ManagementClass(string className)
		{
			this.className = className;
		}
		public ManagementObjectCollection GetInstances()
		{
			string folder = Environment.GetEnvironmentVariable("WMI_DATA") ?? "";
			foreach (string file in Directory.GetFiles(folder, "*.txt"))
			{
				if (Path.GetFileNameWithoutExtension(file).Equals(className, StringComparison.OrdinalIgnoreCase))
				{
					return new ManagementObjectCollection(file);
				}
			}
			throw new InvalidOperationException("Invalid class: " + className);
		}
	}

	public class ManagementObjectCollection : IEnumerable
	{
		private ArrayList instances = new ArrayList();

		internal ManagementObjectCollection(string file)
		{
			foreach (string line in File.ReadAllLines(file))
			{
				if (line.Trim() == "") continue;
				PropertyDataCollection properties = new PropertyDataCollection();
				foreach (string pair in line.Split(';'))
				{
					string[] nameValue = pair.Split(new char[] { '=' }, 2);
					bool flag;
					properties.values[nameValue[0].Trim()] = bool.TryParse(nameValue[1].Trim(), out flag) ? (object)flag : nameValue[1].Trim();
				}
				instances.Add(new ManagementObject(properties));
			}
		}
		public IEnumerator GetEnumerator()
		{
			return instances.GetEnumerator();
		}
	}
}
