using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Ixralio.Launcher.Core;

/// <summary>
/// Reads/writes launcher settings inside the client's Client.ini: the cached
/// revision and the ServerInfo URL the client downloads its server list from.
/// </summary>
public static class ClientIni
{
	/// <summary>Client.ini location: the nested path first, else the client folder
	/// root. Returns null if neither exists.</summary>
	public static string? Find(string clientDir)
	{
		foreach (var rel in new[] { Path.Combine("select", "Client.ini"), "Client.ini" })
		{
			var p = Path.Combine(clientDir, rel);
			if (File.Exists(p)) return p;
		}
		return null;
	}

	/// <summary>
	/// Returns -1 when no Client.ini exists, no line parses, or reading throws an IOException.
	/// </summary>
	public static int ReadRevision(string clientDir)
	{
		var ini = Find(clientDir);
		if (ini is null) return -1;
		try
		{
			foreach (var l in File.ReadLines(ini))
				if (l.StartsWith("Revision=") && int.TryParse(l["Revision=".Length..].Trim(), out var r)) return r;
		}
		catch (IOException) { }
		return -1;
	}

	public static void WriteRevision(string clientDir, int rev)
	{
		var ini = Find(clientDir);
		if (ini is null)
		{
			// No existing Client.ini (fresh client) — create one holding just the revision.
			File.WriteAllText(Path.Combine(clientDir, "Client.ini"), $"Revision={rev}\n");
			return;
		}
		SetKey(ini, "Revision", rev.ToString());
	}

	/// <summary>Points the client's ServerInfo download at <paramref name="url"/>
	/// (the right regional patch server).</summary>
	public static bool SetServerInfoUrl(string clientDir, string url)
	{
		var ini = Find(clientDir);
		if (ini is null) return false;
		var content = File.ReadAllText(ini);
		var want = "https://" + url + "/globalpatch/v2/serverfile/";
		if (content.Contains(want)) return false; // already correct — no backup either
		// One-time backup of the original BEFORE changing it.
		var bak = ini + ".back";
		if (!File.Exists(bak)) File.Copy(ini, bak);
		SetKey(ini, "ServerInfo.Url", want);
		return true;
	}

	/// <summary>Set a key's value, or append it if missing, preserving the file's
	/// line endings.</summary>
	private static void SetKey(string path, string key, string value)
	{
		var c = File.ReadAllText(path);
		var regex = new Regex(@"(?im)^[ \t]*" + key + @"[ \t]*=[^\r\n]*", RegexOptions.Multiline);
		var replacement = key + "=" + value;
		// Any CRLF in the file makes CRLF the ending used for an appended key.
		var nl = c.Contains("\r\n") ? "\r\n" : "\n";
		// Doubling "$" stops the value being read as a substitution reference, and every matching
		// line is replaced. When appending, trailing newlines are trimmed first so no blank line
		// comes before the new key.
		c = regex.IsMatch(c)
			? regex.Replace(c, replacement.Replace("$", "$$"))
			: // key missing — append at the end of the file
			  c.TrimEnd('\r', '\n') + nl + replacement + nl;
		// Written as UTF-8 without a byte order mark.
		File.WriteAllText(path, c, new UTF8Encoding(false));
	}
}
