// Stand-in for the rest of Unity's API that the scripts touch: the old iPhone classes, inspector
// attributes, and WWW (plain HTTP or a local file through the framework).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum iPhoneGeneration { Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen, iPad2Gen, iPhone4S, iPad3Gen, iPhone5, iPodTouch5Gen, iPadMini1Gen, iPad4Gen }
	public static class iPhoneSettings { public static iPhoneGeneration generation = iPhoneGeneration.Unknown; }
	public enum iPhoneKeyboardType { Default }
	/// <summary>The on-screen keyboard: nothing is typed, so it is done at once with the text it opened with.</summary>
	public class iPhoneKeyboard
	{
		public string text = "";
		public bool done = true;
		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType type) { return new iPhoneKeyboard { text = text }; }
	}

	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

	/// <summary>Fetches a URL (plain HTTP in the background; a file:// path at once); the frame loop waits on isDone.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		Task<byte[]> task;
		public string url;
		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data) { }
		WWW(string url, byte[] postData)
		{
			this.url = url;
			// A local file is read at once (a missing one gives the error).
			if (url.StartsWith("file://"))
			{
				try { task = Task.FromResult(File.ReadAllBytes(url.Substring(7))); }
				catch (Exception e) { task = Task.FromException<byte[]>(e); }
				return;
			}
			task = Task.Run(async () =>
			{
				HttpResponseMessage r;
				if (postData == null) r = await client.GetAsync(url);
				else r = await client.PostAsync(url, new ByteArrayContent(postData));
				r.EnsureSuccessStatusCode();
				return await r.Content.ReadAsByteArrayAsync();
			});
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return task.IsFaulted ? task.Exception.GetBaseException().Message : null; } }
		public byte[] bytes { get { return task.IsCompleted && !task.IsFaulted ? task.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}
	public class WWWForm
	{
		List<string> fields = new List<string>();
		public void AddField(string name, string value) { fields.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value)); }
		public byte[] data { get { return System.Text.Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
	}
}
