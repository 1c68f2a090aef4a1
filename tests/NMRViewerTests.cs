/*
 * Tests the spectrum viewer on synthetic processed datasets written into the session's data
 * folder. Dataset writes the parameter files and an integer trace, and Load clicks through the
 * file browser to the fid. The tests then read the parameter text, the line tile, the axis labels
 * and the crosshair read-out. X turns a ppm value into the screen x of the point drawn for it, so
 * pressing there should read back the same ppm. The last test calls the file reader and writer
 * directly through reflection.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using SpinWorks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class NMRViewerTests
    {
        const string B = "Canvas/AFBPanel(Clone)/", Area = "Canvas/SpectrumWindow/Crosshair";
        /// <summary>
        /// Axis labels for the whole 15 to -5 ppm range, in the order the axis holds them.
        /// </summary>
        static readonly string[] Whole = { "14", "12", "10", "8", "6", "4", "2", "0", "-2", "-4" };

        // A processed dataset in DataPath/name/10: 8192 points over 20 ppm with the carrier at
        // 5 ppm (15 to -5 ppm), peaks at 7.26 and 1.56 ppm; one file may be left out.
        static void Dataset(Session s, string name, double sfo1, string without = null)
        {
            string dir = Path.Combine(s.DataPath, name, "10");
            Directory.CreateDirectory(Path.Combine(dir, "pdata", "1"));
            // Invariant formatting keeps the decimal point in every culture. The ":R" format keeps
            // SF at full precision, which is SFO1 lowered by 5 parts per million.
            var files = new[] {
                ("fid", ""), ("acqus", FormattableString.Invariant($"##$SFO1= {sfo1}\n##$SW= 20\n##$NUC1= <1H>\n##$SOLVENT= <CDCl3>\n##END=\n")),
                ("pdata/1/procs", FormattableString.Invariant($"##$SF= {sfo1 * (1 - 5e-6):R}\n##$SI= 8192\n##END=\n")),
                ("pdata/1/parm.txt", "NAME  test sample\nDate_  2024-05-14 10:31\n") };
            // A file is left out when its relative name, such as "pdata/1/procs", equals the
            // without argument.
            foreach (var (f, text) in files) if (f != without) File.WriteAllText(Path.Combine(dir, f), text);
            // "1r" is not in the list, so leaving it out means skipping the binary trace that
            // follows.
            if (without == "1r") return;
            using var w = new BinaryWriter(File.Create(Path.Combine(dir, "pdata", "1", "1r")));
            for (int i = 0; i < 8192; i++)
            {
                // Point i lies at 15 - i·20/8192 ppm, converted to Hz with sfo1: i = 0 gives 15
                // ppm and i = 4096 gives 5 ppm.
                double hz = (15 - i * 20.0 / 8192) * sfo1;
                // Each peak is 1/(1 + Δ²) with Δ in Hz, so its half-width is 1 Hz. The heights are
                // 1e7 and 4e6, and each sum is truncated to a 32-bit integer that BinaryWriter
                // stores little-endian.
                w.Write((int)(1e7 / (1 + Math.Pow(hz - 7.26 * sfo1, 2)) + 4e6 / (1 + Math.Pow(hz - 1.56 * sfo1, 2))));
            }
        }

        /// <summary>Load file, then the browser's tiles (".." goes up) and the fid.</summary>
        static void Load(Session s, params string[] folders)
        {
            s.Run("click Canvas/LoadFile");
            // ".." clicks the browser's Up button; any other name clicks the folder tile of that
            // name.
            foreach (string f in folders) s.Run("click " + B + (f == ".." ? "Buttons/Up" : "Files/Viewport/Content/" + f));
            // The fid tile starts the load, and the wait gives it time to finish before the
            // asserts.
            s.Run("click " + B + "Files/Viewport/Content/fid", "wait 0.1");
        }

        // The crosshair's read-out with the pointer held at screen x (the window spans 160..1760).
        static string Ppm(Session s, float x) =>
            s.Run(FormattableString.Invariant($"press {Area} {x} 500"), "show " + Area + "/Label", FormattableString.Invariant($"release {x} 500"));
        /// <summary>
        /// The point index (15 - ppm)/20·8192 is spread over 1600 px with 8191 gaps. For 7.26:
        /// 0.387·8192 ≈ 3170.3, times 1600/8191 ≈ 619.3, plus 160 gives about 779.3.
        /// </summary>
        static float X(double ppm) => (float)(160 + (15 - ppm) / 20 * 8192 / 8191 * 1600);
        /// <summary>
        /// Collects the text of every Text component under the horizontal axis, in hierarchy order.
        /// </summary>
        static string[] Labels(Session s) => s.Find("Canvas/HorizontalAxis").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

        [Fact]
        public void OpensADatasetWithItsParametersTraceAndAxisAndKeepsTheFolder()
        {
            using var s = new Session();
            Dataset(s, "400", 400.13);
            s.Open("NMR Viewer");
            Load(s, "400", "10");
            Assert.Contains("\"Title: test sample\\nSolvent: CDCl3\\nFrequency: 400.13 MHz\\nNucleus: 1H\\nAq. date: ", s.Show("Canvas/DisplayedParameters"));
            Assert.Contains("points x 0..1 y 0..1]", s.Show("Canvas/SpectrumWindow/SpectrumTile")); // not NaN below 32768 points
            Assert.Equal(Whole, Labels(s));
            // leaving and coming back: the browser opens in the kept folder, and the new screen draws
            s.Run("key escape", "click ModalWindow(Clone)/Window/Buttons/Yes", "click Canvas/Screens/NMR Viewer");
            // No folders are clicked: the browser must open inside the kept 400/10 folder, so the
            // fid is at hand.
            Load(s);
            Assert.Contains("points x 0..1 y 0..1]", s.Show("Canvas/SpectrumWindow/SpectrumTile"));
            Assert.Equal(Whole, Labels(s));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void CrosshairShowsThePpmOfEachPeakAlsoForADatasetAtAnotherFrequency()
        {
            using var s = new Session();
            Dataset(s, "400", 400.13);
            Dataset(s, "500", 500.13);
            s.Open("NMR Viewer");
            Load(s, "400", "10");
            Assert.Contains("\"7.260\"", Ppm(s, X(7.26)));
            Assert.Contains("\"1.560\"", Ppm(s, X(1.56)));
            // Two Up clicks go from 400/10 back to the data folder before entering 500/10.
            Load(s, "..", "..", "500", "10");
            Assert.Contains("500.13 MHz", s.Show("Canvas/DisplayedParameters"));
            Assert.Contains("\"7.260\"", Ppm(s, X(7.26))); // not 9.075 with the first file's SFO1
        }

        [Fact]
        public void ZoomShowsTheRangeResetTheWholeAndTheSliderScalesTheHeight()
        {
            using var s = new Session();
            Dataset(s, "400", 400.13);
            s.Open("NMR Viewer");
            Load(s, "400", "10");
            string whole = s.Show("Canvas/SpectrumWindow/SpectrumTile");
            // 680 px is (680 - 160)/1600·20 = 6.5 ppm from the left edge, which is 8.5 ppm.
            // Holding the press draws the zoom window.
            s.Run($"press {Area} 680 500", "wait 0.1");
            Assert.Contains("[line 2 points", s.Show(Area + "/CrossHairLineRenderer")); // the zoom window, not a crosshair
            Assert.True(s.Find("Canvas/PointOne").activeSelf && s.Find("Canvas/PointTwo").activeSelf);
            s.Run("release 880 500"); // 8.5 to 6 ppm
            Assert.Equal(new[] { "8", "7.5", "7", "6.5" }, Labels(s));
            // 2.5 of the 20 ppm is 8192·2.5/20 = 1024 intervals, so 1025 points.
            Assert.Contains("[line 1025 points x 0..1 y 0..1]", s.Show("Canvas/SpectrumWindow/SpectrumTile"));
            // In the zoomed scale, 955 px is 795/1600 of 2.5 ppm below 8.5, about 7.26 ppm.
            Assert.Contains("\"7.260\"", Ppm(s, 955f));
            s.Run("slide Canvas/VerticalZoomSlider 1");
            // A slider value of 1 gives a height scale of e¹, so the slider value acts as an
            // exponent.
            Assert.Equal(Mathf.Exp(1), s.Find("Canvas/SpectrumWindow/SpectrumTile").transform.localScale.y, 4);
            s.Run("click Canvas/Reset");
            // Reset must bring back the same trace dump, the whole-range labels and a scale of 1.
            Assert.Equal(whole, s.Show("Canvas/SpectrumWindow/SpectrumTile"));
            Assert.Equal(Whole, Labels(s));
            Assert.Equal(1f, s.Find("Canvas/SpectrumWindow/SpectrumTile").transform.localScale.y);
        }

        [Fact]
        public void AFolderWithoutProcsOr1rGivesTheMessageAndABrowserClosedWithoutAPickLoadsNothing()
        {
            using var s = new Session();
            Dataset(s, "noprocs", 400.13, "pdata/1/procs");
            Dataset(s, "no1r", 400.13, "1r");
            s.Open("NMR Viewer");
            Load(s, "noprocs", "10");
            Assert.Contains("\"Not able to open procs file. Make sure that that right fid file was selected.\"", s.Show("ModalWindow(Clone)"));
            // A failed load leaves the tile with no points.
            Assert.Contains("[line 0 points]", s.Show("Canvas/SpectrumWindow/SpectrumTile"));
            Load(s, "no1r", "10"); // the failed folder was not kept
            Assert.Contains("\"Not able to open 1r file.\\nCould not find file", s.Show("ModalWindow(Clone)"));
            // Closing the browser without a pick must load nothing and throw nothing.
            s.Run("click Canvas/LoadFile", "click " + B + "Buttons/Close", "wait 0.1");
            Assert.Empty(Host.Exceptions);
        }

        static int FileUtil(string method, params object[] args) =>
            (int)typeof(global_par).Assembly.GetType("SpinWorks.file_util").GetMethod(method).Invoke(null, args);

        [Fact]
        public void ProcessedDataSavedIn1DAnd2DIsReadBackAsSaved()
        {
            string dir = Directory.CreateTempSubdirectory().FullName + Path.DirectorySeparatorChar;
            // Each data_par points into the temporary folder, which ends with a separator, and
            // sets its own SI.
            data_par Q(int si) => new data_par { data_type = 0, SI = si, data_folder = dir };
            var gp = new global_par { data_array = new[] { 1.5, -2 }, i_data_array = new[] { 3.0, 4 } };
            var back = new global_par();
            Assert.Equal(32, FileUtil("save_proc_1D", gp, Q(2)));
            // The read is given a different data_par for its target with a larger SI, and the
            // imaginary array must still match the two saved values.
            Assert.Equal(32, FileUtil("read_proc_1D", back, new data_par(), Q(16384)));
            Assert.Equal(gp.i_data_array, back.i_data_array);
            // 2D data above 2e9 is stored divided by a scale factor: each quadrant, as the reader multiplies each
            gp = new global_par { data_max_2D = 4e9, irows_real = new float[,] { { 1e9f } } };
            back = new global_par { irows_real = new float[1, 1] };
            FileUtil("save_proc_2D", false, gp, Q(1), Q(1));
            FileUtil("read_proc_2D", back, new data_par(), new data_par(), Q(1), Q(1));
            // The value must survive the save-scale and read-multiply round trip unchanged.
            Assert.Equal(1e9f, back.irows_real[0, 0]);
            Directory.Delete(dir, true);
        }
    }
}
