/*
 * Tests how an upload's body becomes Form and FormEx entries: text fields, files with their
 * headers and hashes, repeated names, code pages, buffering to a file and bodies that are not
 * multipart.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xunit;
using static RalraRa.Net.Tests.Http;

namespace RalraRa.Net.Tests
{
	public class ReadingTests
	{
		[Fact]
		public void FormHoldsFieldsFilesAndRepeatedNames()
		{
			using (FileUp upl = new FileUp(Upload(Field("first", "Ann"), Field("last", "Lee"), Part("doc", "C:\\dir\\a.txt", "hello"),
				Part("none", "", "", "application/octet-stream"), Field("pick", "1"), Field("Pick", "2"), Field("pick", "3"))))
			{
				SaUploadDictionary form = upl.Form;
				// Seven parts give five entries: pick and Pick share one name without regard to
				// case and become one collection, kept where the name first appeared.
				Assert.Equal(5, form.Count);
				Assert.Equal(new[] { "first", "last", "doc", "none", "pick" }, form.Cast<string>());
				Assert.Equal("Lee", form["LAST"]);
				SaFile doc = (SaFile)form.get_Item(2);
				Assert.Equal("C:\\dir\\a.txt", doc.UserFilename);
				Assert.Equal("a.txt", doc.ShortFilename);
				// With no name set, a file's Name is its short filename.
				Assert.Equal("a.txt", doc.Name);
				Assert.Equal("text/plain", doc.ContentType);
				Assert.Equal(5UL, doc.TotalBytes);
				Assert.Equal("5D41402ABC4B2A76B9719D911017C592", doc.Checksum);
				Assert.False(doc.IsEmpty);
				// An empty filename still makes a file part, only an empty one.
				Assert.True(((SaFile)form["none"]).IsEmpty);
				// FileUp's own file members describe the first file, doc.
				Assert.Equal("a.txt", upl.ShortFilename);
				SaMultiSelectCollection pick = (SaMultiSelectCollection)form["pick"];
				Assert.Equal(new object[] { "1", "2", "3" }, pick.Cast<object>());
				Assert.Equal("2", pick[1]);
				// An index past the end gives null, not an exception.
				Assert.Null(pick[3]);
			}
		}

		[Fact]
		public void FormExGivesFilesForTextFields()
		{
			using (FileUp upl = new FileUp(Upload(Field("note", "long text"))))
			{
				SaFile note = (SaFile)upl.FormEx["note"];
				Assert.Equal(9UL, note.TotalBytes);
				Assert.Equal("long text", upl.Form["note"]);
			}
		}

		[Fact]
		public void TextIsDecodedWithCodePage()
		{
			using (FileUp upl = new FileUp(Upload(Field("city", "M\u00fcnchen"))))
			{
				// Set before Form reads the body; the helper wrote the ü as a single byte, which
				// this code page decodes back.
				upl.CodePage = 28591;
				Assert.Equal("M\u00fcnchen", upl.Form["city"]);
			}
		}

		[Fact]
		public void BodyKeptInATemporaryFileReadsTheSame()
		{
			using (FileUp upl = new FileUp(Upload(Field("a", "x"), Part("f", "b.bin", "data"))))
			{
				upl.UseMemory = false;
				Assert.Equal("x", upl.Form["a"]);
				Assert.Equal("8D777F385D3DFEC8815D20F7496026DC", ((SaFile)upl.Form["f"]).Checksum);
			}
		}

		[Fact]
		public void RequestDictionaryLooksUpAndWalksItsCollection()
		{
			CSaRequestDictionary d = new CSaRequestDictionary(new NameValueCollection { { "Content-Type", "text/plain" }, { "Host", "h" } });
			Assert.Equal("text/plain", d["content-type"]);
			IEnumerator e = d._NewEnum;
			List<object> keys = new List<object>();
			while (e.MoveNext())
				keys.Add(e.Current);
			// The enumerator yields the keys in insertion order, and Reset starts it over.
			Assert.Equal(new object[] { "Content-Type", "Host" }, keys);
			e.Reset();
			Assert.True(e.MoveNext());
		}

		[Fact]
		public void BodyThatIsNotMultipartGivesEmptyForm()
		{
			using (FileUp upl = new FileUp(Post("application/x-www-form-urlencoded", "a=1&b=2")))
			{
				Assert.Equal(0, upl.Form.Count);
				// TotalBytes counts the whole body, a=1&b=2 being 7 bytes.
				Assert.Equal(7UL, upl.TotalBytes);
			}
		}
	}
}
