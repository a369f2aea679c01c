/*
 * Turns an instance description file, parsed as InstanceModel, into a game launch. GenerateConfig
 * writes mbinit.config beside the executable, listing the game's assets, workshop folders, the
 * instance's plain sources and a generated window-title patch, plus a storage directory. It then
 * seeds starbound.config in that storage and starts the platform-specific process. Paths may carry
 * an inst: or sb: prefix, resolved against the instance file's folder or the configured Starbound
 * path. The getters reparse the file on every call, and only the config service is kept.
 */
using Newtonsoft.Json;
using StarBound.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Linq;
using Core.API;
using System.Runtime.InteropServices;
using Toolkit;

namespace StarBound.API
{
	public class Instance:IInstance
	{
		/// <summary>
		/// Supplies StarboundPath and starboundExePath, which are read through CurrentConfig at
		/// each use.
		/// </summary>
		private readonly IConfigService _configService;

		public Instance(IConfigService configService)
		{
			_configService = configService;
		}

		public async Task GenerateConfig(string path)
		{
			// générer le mbinit.config
			InstanceModel instancedatas;
			var localPath = Path.GetDirectoryName(path);

			using (StreamReader file = File.OpenText(path))
			{
				JsonSerializer serializer = new JsonSerializer();
				instancedatas = (InstanceModel)serializer.Deserialize(file, typeof(InstanceModel));
			}

			Info infos = instancedatas.info;
			StarBoundConfigModel configData = new StarBoundConfigModel()
			{
				defaultConfiguration = new DefaultConfiguration()
				{
					gameServerBind = "*",
					queryServerBind = "*",
					rconServerBind = "*",
				},
				assetDirectories = new List<string>(){"../assets/"}	
			};

			var workPath = Path.Combine(_configService.CurrentConfig.StarboundPath, "../../workshop/content/211820/");
			// The Uri round trip and GetFullPath collapse the '..' segments into an absolute local
			// path for the folder scan below.
			workPath = Path.GetFullPath(new Uri(workPath).LocalPath);
			// Keyed by workshop folder name, so an id marked twice is listed once.
			var assetRoots = new
            {
                workshop = new Dictionary<string, bool>()
            };
			var sources = new List<string>();
			if(instancedatas.assetSources.Count > 0){
				foreach (object assetSource in instancedatas.assetSources)
				{
					// An asset source given as a string is a plain path; an object is parsed as a
					// workshop entry.
					if (assetSource is string)
					{
						sources.Add(EvalPath(assetSource.ToString(), localPath));
					}
					else
					{
						ImportWorkshop($"{assetSource}");
					}
				}
			}
			

			// Local functions can be called above their declaration; they capture workPath and
			// assetRoots, which are assigned before the loop that calls them.
			void ImportWorkshop(string json)
			{
				var model = JsonConvert.DeserializeObject<WorkshopModel>(json);
				// Entries of other types are ignored. For a workshop entry, each subfolder of
				// workPath is added unless its name starts with an underscore or is blacklisted,
				// and a missing workshop folder adds nothing.
				if (model.type == "workshop")
				{
					var blacklist = new Dictionary<string, bool>();
					if (model.blacklist?.Count > 0)
						foreach (string blacklistedId in model.blacklist)
							blacklist[blacklistedId] = true;
					if (Directory.Exists(workPath))
						foreach (var folder in Directory.GetDirectories(workPath))
						{
							var folderName = Path.GetFileName(folder);
							if (!folderName.StartsWith("_") && !blacklist.ContainsKey(folderName))
								MarkIdAsAssetRoot(folderName);
						}
				}
			}

			void MarkIdAsAssetRoot(string id)
			{
				if (!assetRoots.workshop.ContainsKey(id))
					assetRoots.workshop[id] = true;
			} 

			// Boot config order: game assets, workshop folders, plain sources, then the autopatch
			// folder last.
			foreach (var id in assetRoots.workshop)
				if (id.Value)
					configData.assetDirectories.Add(Path.GetFullPath(Path.Combine(workPath, id.Key)));
			foreach (var source in sources)
				configData.assetDirectories.Add(source);

			var autopatchmodel = new List<AutoPatch>();
			// Sets the client window title to info.windowTitle, or to info.name when that is null
			// or empty.
			var patcher = new AutoPatch()
			{
				op = "replace",
				path = "/windowTitle",
				value = string.IsNullOrEmpty(infos.windowTitle) ? infos.name : infos.windowTitle
			};
			autopatchmodel.Add(patcher);

			var patchOutPath = Path.Combine(Path.GetDirectoryName(path), ".autopatch/assets/client.config.patch");
			Directory.CreateDirectory(Path.GetDirectoryName(patchOutPath));
			File.WriteAllText(patchOutPath, JsonConvert.SerializeObject(autopatchmodel, Formatting.Indented));

			configData.assetDirectories.Add(EvalPath("inst:/.autopatch/", localPath));
			var storageDirectory = "inst:/storage/";
			if(instancedatas.savePath != null)
                storageDirectory = instancedatas.savePath;
			configData.storageDirectory = EvalPath(storageDirectory, localPath);
			File.WriteAllText(Path.Combine(Path.GetDirectoryName(_configService.CurrentConfig.starboundExePath),"mbinit.config"), JsonConvert.SerializeObject(configData, Formatting.Indented));


			// creation du fichier de base des paramettres mod
			string baseFilePath = Path.Combine(configData.storageDirectory, "starbound.config");
			// The embedded default is copied only when no starbound.config exists, so existing
			// settings are kept.
			if (!File.Exists(baseFilePath))
			{
				var dir = Path.GetDirectoryName(baseFilePath);
				if (!Directory.Exists(dir))
					Directory.CreateDirectory(dir);
				WriteResourceToFile("StarBound.Assets.starbound.config", baseFilePath);
			}
			StarboundConfigPlayer config;
			using (StreamReader file = File.OpenText(baseFilePath))
			{
				JsonSerializer serializer = new JsonSerializer();
				config = (StarboundConfigPlayer) serializer.Deserialize(file, typeof(StarboundConfigPlayer));
				// Forced on every launch; the title is replaced only when the instance sets one.
				config.allowAssetsMismatch = true;
				if (instancedatas.title != null)
					config.title = instancedatas.title;
			}
			// Written after the using block has closed the reader on this same file.
			File.WriteAllText(baseFilePath, JsonConvert.SerializeObject(config, Formatting.Indented));


			//Démarage de Starbound
			ProcessManager pm;
			// On macOS the configured path is an app bundle, so its Contents/MacOS binary is
			// started.
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				pm = new ProcessManager(_configService.CurrentConfig.starboundExePath + "/Contents/MacOS/starbound",
					"-bootconfig mbinit.config");
			}else if(RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
			{
				// Linux runs a helper script beside the executable; it is extracted and marked
				// executable only when missing, and started without arguments.
				var startshellpath = Path.GetDirectoryName(_configService.CurrentConfig.starboundExePath)+"/linuxcustomrun.sh";
				if (!File.Exists(startshellpath))
				{
					WriteResourceToFile("StarBound.Assets.linuxcustomrun.sh",startshellpath);
					try
					{
						// The mode is set directly, so any character in the path works; if that
						// fails, the command is printed so the user can run it by hand.
						File.SetUnixFileMode(startshellpath, File.GetUnixFileMode(startshellpath) | UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute);
					}
					catch (Exception)
					{
						Console.Error.WriteLine("erreur lors de la creation des droits, veuillez executé la commande suivante");
						Console.Error.WriteLine("chmod +x "+startshellpath.Replace(" ","\\ "));
					}
				}
				pm = new ProcessManager(startshellpath,"");
			}
			else
            {
				pm = new ProcessManager(_configService.CurrentConfig.starboundExePath,
					"-bootconfig mbinit.config");
			}
			await pm.WaitStart();
		}

		/// <summary>
		/// FileMode.Create truncates an existing target; an unknown resource name yields a null
		/// stream, so CopyTo throws after the file is created.
		/// </summary>
		public void WriteResourceToFile(string resourceName, string fileName)
		{
			using var resource = Assembly.GetExecutingAssembly()
				.GetManifestResourceStream(resourceName);
			using var file = new FileStream(fileName, FileMode.Create, FileAccess.Write);
			resource.CopyTo(file);
		}
		
		


		/// <summary>
		/// Splits at the first colon: sb: resolves against the Starbound path, inst: against
		/// localpath, and other prefixes are dropped; text without a colon returns unchanged. One
		/// leading slash or backslash is removed first, e.g. inst:/mods with localpath /g/a gives
		/// /g/a/mods.
		/// </summary>
		private string EvalPath(string pathIn, string localpath)
		{
			int ind = pathIn.IndexOf(':');
			if (ind == -1)
				return pathIn;
			string type = pathIn.Substring(0,ind);
			pathIn = pathIn.Substring(ind+1);
			if (pathIn.StartsWith("/") || pathIn.StartsWith("\\"))
				pathIn = pathIn.Substring(1);
			if (type == "sb")
				return Path.GetFullPath(Path.Combine(_configService.CurrentConfig.StarboundPath,pathIn));
			else if(type == "inst")
				return Path.GetFullPath(Path.Combine(localpath,pathIn));

			return pathIn;
		}

		public string GetModPath(string path)
		{
			using (StreamReader file = File.OpenText(path))
			{
				JsonSerializer serializer = new JsonSerializer();
				var instancedatas = (InstanceModel)serializer.Deserialize(file, typeof(InstanceModel));
				// Any source whose text contains inst:/ selects the instance's own mods folder; an
				// empty list falls back to the game's.
				bool usingLocalMods = instancedatas.assetSources.Any(source => source.ToString().Contains("inst:/"));
				return usingLocalMods
					? Path.Combine(Path.GetDirectoryName(path), "mods")
					: Path.Combine(_configService.CurrentConfig.StarboundPath, "mods");
			}
		}

		public string GetSavePath(string path)
		{
			// Appended without a separator: the default inst:/storage/ gives <instance
			// folder>/storage/player.
			return GetLogPath(path)+ "player";
		}

		public string GetLogPath(string path)
		{
			using (StreamReader file = File.OpenText(path))
			{
				JsonSerializer serializer = new JsonSerializer();
				var instancedatas = (InstanceModel) serializer.Deserialize(file, typeof(InstanceModel));
				// Prefixes are stripped by text replacement; a value with neither is combined with
				// StarboundPath, which leaves an absolute path unchanged.
				var savePath = instancedatas.savePath ?? "inst:/storage/";

				if (savePath.Contains("inst:/"))
				{
					var tmpPath = savePath.Replace("inst:/", "");
					return Path.Combine(Path.GetDirectoryName(path), tmpPath);
				}
				else
				{
					var tmpPath = savePath.Replace("sb:/", "");
					return Path.Combine(_configService.CurrentConfig.StarboundPath, tmpPath);
				}
			}
		}

		public string GetInstanceName(string path)
		{
			return GetInstanceObject(path).info.name;
		}

		/// <summary>
		/// Reopens and reparses the instance file on each call.
		/// </summary>
		private InstanceModel GetInstanceObject(string path)
		{
			using (StreamReader file = File.OpenText(path))
			{
				JsonSerializer serializer = new JsonSerializer();
				return (InstanceModel) serializer.Deserialize(file, typeof(InstanceModel));
			}
		}

		public int GetInstanceId(string path)
		{
			return GetInstanceObject(path).info.ordre;
		}
	}
}
