// Stand-in for UnityEngine's platform services: Application, PlayerPrefs (a JSON file in
// persistentDataPath), Screen and Input (set by the host for a frame), Resources (text files beside the
// program), Debug (printed lines), Texture2D (PNG through StbImageSharp / StbImageWriteSharp) and WWW
// (file:// and http:// downloads in the background).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor, OSXEditor, Android, IPhonePlayer }

	public static class Application
	{
		// The game's target, so the store paths run.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static int targetFrameRate = -1;

		/// <summary>The folder named by PERSISTENT_DATA, else one under the user's local data folder.</summary>
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA");
				if (string.IsNullOrEmpty(path)) {
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EndlessRunnerCars");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Read from disk at first use.
		static Store Data {
			get {
				if (store == null) {
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				}
				return store;
			}
		}

		internal static void Unload() { store = null; }

		public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Data.ints[key] = value; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static void SetFloat(string key, float value) { Data.floats[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Data.strings[key] = value; }

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Set by the host for one frame; cleared after it.</summary>
	public static class Input
	{
		public static bool mouseDown, mouseUp;
		public static Vector3 mousePosition;
		public static readonly List<Touch> touches = new List<Touch>();

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		internal static void EndFrame()
		{
			mouseDown = mouseUp = false;
			touches.Clear();
		}

		internal static void Clear()
		{
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; }

		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		/// <summary>Reads Resources/&lt;name&gt;.* beside the program; null when there is none.</summary>
		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir)
				? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault()
				: null;
			if (file == null || typeof(T) != typeof(TextAsset)) {
				return null;
			}
			return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
	}

	public static class Debug
	{
		internal static readonly List<string> lines = new List<string>();

		/// <summary>Every line logged since the last reset.</summary>
		public static IReadOnlyList<string> Lines { get { return lines; } }

		public static void Log(object message)
		{
			string line = "" + message;
			lines.Add(line);
			Console.WriteLine(line);
		}

		// The exception and where it was thrown, on two lines.
		public static void LogException(Exception e) { Log("Exception: " + string.Join("\n", e.ToString().Split('\n').Take(2))); }
	}

	public enum TextureFormat { Alpha8, RGB24, RGBA32 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		byte[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 4];
		}

		/// <summary>Decodes a PNG or JPG; the texture takes the picture's size.</summary>
		public bool LoadImage(byte[] data)
		{
			try {
				StbImageSharp.ImageResult image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				width = image.Width;
				height = image.Height;
				pixels = image.Data;
				return true;
			} catch (Exception) {
				return false;
			}
		}

		public byte[] EncodeToPNG()
		{
			using (MemoryStream stream = new MemoryStream()) {
				new StbImageWriteSharp.ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}
	}

	/// <summary>Downloads a file:// or http:// URL in the background.</summary>
	public class WWW : YieldInstruction
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<byte[]> download;
		Texture2D decoded;

		public WWW(string url)
		{
			Uri uri = new Uri(url);
			download = uri.IsFile ? File.ReadAllBytesAsync(uri.LocalPath) : client.GetByteArrayAsync(uri);
		}

		public bool isDone { get { return download.IsCompleted; } }

		public byte[] bytes { get { return isDone && !download.IsFaulted ? download.Result : null; } }

		/// <summary>The downloaded picture; null when the download failed or is not a picture.</summary>
		public Texture2D texture {
			get {
				if (decoded == null && bytes != null) {
					Texture2D t = new Texture2D(2, 2);
					if (t.LoadImage(bytes)) {
						decoded = t;
					}
				}
				return decoded;
			}
		}
	}
}
