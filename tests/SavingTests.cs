/*
 * Tests saving uploaded files to disk: names and folders, collections, refusing or renaming
 * existing files, file dates, MacBinary data forks and deleting.
 */
using System;
using System.IO;
using Xunit;
using static RalraRa.Net.Tests.Http;

namespace RalraRa.Net.Tests
{
	public class SavingTests
	{
		[Fact]
		public void SaveWritesEveryFileUnderItsNameAndSaveRecursiveThoseOfCollections()
		{
			string dir = NewFolder();
			// t is a text field and c an empty file, so Save writes only a and b; the two p parts
			// form a collection that only SaveRecursive reaches.
			using (FileUp upl = new FileUp(Upload(Field("t", "x"), Part("a", "C:\\in\\one.txt", "first"), Part("b", "two.bin", "second"), Part("c", "", ""),
				Part("p", "p1.txt", "1"), Part("p", "p2.txt", "2"))))
			{
				upl.Path = dir;
				upl.Save();
				// a is saved under its short filename, without the client's folder.
				Assert.Equal("first", File.ReadAllText(Path.Combine(dir, "one.txt")));
				Assert.Equal(Path.Combine(dir, "two.bin"), ((SaFile)upl.Form["b"]).ServerName);
				Assert.Equal("second", File.ReadAllText(((SaFile)upl.Form["b"]).ServerName));
				Assert.Equal(2, Directory.GetFiles(dir).Length);
				upl.SaveRecursive();
				Assert.Equal("2", File.ReadAllText(Path.Combine(dir, "p2.txt")));
				// The second pass writes a and b again under the same names and adds p1.txt and
				// p2.txt.
				Assert.Equal(4, Directory.GetFiles(dir).Length);
			}
		}

		[Fact]
		public void ExistingFileIsRefusedOrGivenANewName()
		{
			string dir = NewFolder(), old = Path.Combine(dir, "a.txt");
			File.WriteAllText(old, "old");
			using (FileUp upl = new FileUp(Upload(Part("f", "a.txt", "new"))))
			{
				upl.Path = dir;
				upl.OverWriteFiles = false;
				Assert.Throws<IOException>(() => upl.Save());
				Assert.Equal("old", File.ReadAllText(old));
				upl.CreateNewFile = true;
				upl.Save();
				// CreateNewFile picks the first free name by putting (1) before the extension.
				Assert.Equal(Path.Combine(dir, "a(1).txt"), upl.ServerName);
				Assert.Equal("new", File.ReadAllText(upl.ServerName));
				// Create refuses an existing name even with CreateNewFile set.
				Assert.Throws<IOException>(() => ((SaFile)upl.Form["f"]).Create("a.txt"));
			}
		}

		[Fact]
		public void UseDateLastModifiedDatesTheFile()
		{
			string dir = NewFolder();
			using (FileUp upl = new FileUp(Upload(Part("f", "d.txt", "x", "text/plain", "; modification-date=\"Wed, 12 Feb 1997 16:29:51 -0500\""))))
			{
				upl.Path = dir;
				upl.UseDateLastModified = true;
				upl.SaveAs("d.txt");
				// 16:29:51 at -0500 is 21:29:51 UTC.
				Assert.Equal(new DateTime(1997, 2, 12, 21, 29, 51, DateTimeKind.Utc), File.GetLastWriteTimeUtc(upl.ServerName));
			}
		}

		[Fact]
		public void MacBinaryIsSavedAsItsDataForkUnlessPreserved()
		{
			// A 128-byte MacBinary header whose data-fork length at byte 83 is 4, followed by DATA
			// and RSRC.
			string dir = NewFolder(), mac = new string('\0', 83) + "\0\0\0\u0004" + new string('\0', 41) + "DATARSRC";
			using (FileUp upl = new FileUp(Upload(Part("m", "pic.bin", mac, "application/x-macbinary"))))
			{
				upl.Path = dir;
				SaFile f = (SaFile)upl.Form["m"];
				f.SaveAs("fork");
				Assert.Equal("DATA", File.ReadAllText(f.ServerName));
				f.PreserveMacBinary = true;
				f.SaveAs("whole");
				// Preserved, all 136 bytes are written: the header and both forks.
				Assert.Equal(136, File.ReadAllBytes(f.ServerName).Length);
			}
		}

		[Fact]
		public void DeleteRemovesTheFile()
		{
			string dir = NewFolder();
			using (FileUp upl = new FileUp(Upload(Part("f", "gone.txt", "x"))))
			{
				upl.Path = dir;
				SaFile f = (SaFile)upl.Form["f"];
				f.Save();
				f.Delete();
				Assert.False(File.Exists(Path.Combine(dir, "gone.txt")));
				File.WriteAllText(Path.Combine(dir, "other.txt"), "");
				// FileUp's Delete looks the name up inside upl.Path.
				upl.Delete("other.txt");
				Assert.Empty(Directory.GetFiles(dir));
			}
		}
	}
}
