/*
 * Tests FileUp's size limits, progress reporting and bandwidth pacing against in-memory posts.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Xunit;
using static RalraRa.Net.Tests.Http;

namespace RalraRa.Net.Tests
{
	public class LimitTests
	{
		[Fact]
		public void MaxBytesCutsFilesAndMaxBytesToCancelRefusesTheUpload()
		{
			using (FileUp upl = new FileUp(Upload(Part("f", "a.txt", "abcdef"), Field("after", "x"))))
			{
				// Set before Form reads the body, so the 6-byte file is cut to 3 while the later
				// text field is kept whole.
				upl.MaxBytes = 3;
				SaFile f = (SaFile)upl.Form["f"];
				Assert.Equal(3UL, f.TotalBytes);
				Assert.Equal(3UL, f.MaxBytes);
				Assert.Equal("x", upl.Form["after"]);
				// A part's own MaxBytes cuts only what a save writes, here down to ab.
				f.MaxBytes = 2;
				upl.Path = Path.GetTempPath();
				f.SaveAs(System.Guid.NewGuid() + ".txt");
				Assert.Equal("ab", File.ReadAllText(f.ServerName));
			}
			using (FileUp upl = new FileUp(Upload(Part("f", "a.txt", "abcdef"))))
			{
				// The body exceeds 50 bytes, so reading it throws; Flush then drains the rest, and
				// Form stays empty because the body is not read again.
				upl.MaxBytesToCancel = 50;
				Assert.Contains("MaxBytesToCancel", Assert.Throws<HttpException>(() => upl.Form).Message);
				upl.Flush();
				Assert.Equal(0, upl.Form.Count);
			}
		}

		[Fact]
		public void ProgressIsReportedToAnotherReader()
		{
			HttpContext ctx = Upload(Part("f", "a.txt", new string('x', 5000)));
			using (FileUp upl = new FileUp(ctx))
			using (FileUpProgress progress = new FileUpProgress())
			{
				int id = upl.NextProgressID();
				Assert.NotEqual(id, progress.NextProgressId());
				upl.ProgressID = id;
				// With 1000-byte reads the 5000-byte file takes several reads, each one reported.
				upl.BufferSize = 1000;
				Assert.Equal(1, upl.Form.Count);
				progress.ProgressId = id;
				Assert.Equal(ctx.Request.TotalBytes, progress.TotalBytes);
				Assert.Equal(progress.TotalBytes, progress.TransferredBytes);
				Assert.Equal(100d, progress.Percentage);
				Assert.True(progress.TransferCompleted);
				upl.ResetProgressID(id);
				// Resetting removes the record, so the reader sees zero and not completed.
				Assert.Equal(0, progress.TotalBytes);
				Assert.False(progress.TransferCompleted);
			}
		}

		// The time of reading one upload of 20000 bytes, each limit set to rate bytes a second.
		static long Read(int perConnection, int perServer)
		{
			Stopwatch sw = Stopwatch.StartNew();
			using (FileUp upl = new FileUp(Upload(Part("f", "a.bin", new string('x', 20000)))))
			{
				upl.BufferSize = 2000;
				upl.PerConnectionBandwidthLimit = perConnection;
				upl.PerServerBandwidthLimit = perServer;
				Assert.Equal(1, upl.Form.Count);
			}
			return sw.ElapsedTicks;
		}

		[Fact]
		public void BandwidthLimitsPaceTheReading()
		{
			// The first run warms the code up so that it does not inflate the unpaced baseline;
			// the + 1 keeps the bound above zero.
			Read(0, 0);
			long free = Read(0, 0) + 1;
			// At 40000 bytes/s the 20000-byte file alone takes about 0.5 s.
			Assert.True(Read(40000, 0) > 10 * free);
			// Two uploads at once share the per-server rate: together they take as long as one at twice the size.
			Stopwatch sw = Stopwatch.StartNew();
			Task.WaitAll(Enumerable.Range(0, 2).Select(i => Task.Run(() => Read(0, 40000))).ToArray());
			Assert.True(sw.ElapsedMilliseconds >= 900);
		}
	}
}
