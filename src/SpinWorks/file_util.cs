/*
 * Moves spectrum data between disk and the in-memory state held in global_par and data_par
 * objects. Processed 1D and 2D spectra are saved as a text parameter file plus raw binary arrays
 * in q.data_folder, and each save method writes the key= value lines that its matching read method
 * parses back. get_par, get_parm and get_SF fill a pair of data_par objects from acquisition
 * parameter files. Their TD, BYTORDA and SFO1 values must be in place before get_fid,
 * get_double_fid or get_ser read raw time-domain data into gp. Failures are reported through util
 * or Debug.Log and signalled by negative counts or false. The remaining helpers delete processed
 * files, reverse byte order and derive experiment numbers and sibling folders from paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;
using UnityEngine;

namespace SpinWorks
{
    /// <summary>
    /// Holds no fields of its own. The methods work only through their arguments, static members of
    /// SW_main and util, and files on disk, so the result of a call shows up as changed argument
    /// objects and as files in the data folder.
    /// </summary>
    static class file_util
    {

        /// <summary>
        /// Reads a number from the three characters just before the final four of the path. For
        /// "abc012.txt" that is "012", giving 12. A null path, or one shorter than seven
        /// characters, makes Substring throw and returns -1. Three characters that are not an
        /// integer are logged and give 1.
        /// </summary>
        public static int get_slice_no(String Path)
        {
            int slice_no;
            try
            {
                String s_ser_no = Path.Substring(Path.Length - 7, 3);
                try
                {
                    slice_no = System.Convert.ToInt32(s_ser_no);
                }
                catch (Exception e)
                {
                    util.log_error(e.Message, SW_main.gp.scratch_folder);
                    // Fallback for a slot that does not convert, so the caller still receives a
                    // usable slice number rather than an error code.
                    slice_no = 1;
                }

            }
            catch (Exception e)
            {
                util.show_and_log("get_slice_no:  " + Path,e.Message);
                return -1;
            }

            return slice_no;
        }
        /// <summary>
        /// Writes 1D_par as text, then the real and imaginary spectra as raw 8-byte doubles, and
        /// returns the byte total: 8 × q.SI for each of gp.data_array and gp.i_data_array that is
        /// non-null. A null array leaves its file created but empty. Returns -1 for data type 4, -4
        /// if 1D_par cannot be created, -3 if writing the parameters or opening 1D_real fails, and
        /// -2 if 1D_imag cannot be opened. Both arrays must hold at least q.SI values.
        /// </summary>
        public static int save_proc_1D(global_par gp, data_par q)
        {
            if (q.data_type == 4)
                return -1;

            BinaryWriter bw;
            StreamWriter ini_writer;
            FileStream fs;
            int i;
            int num_bytes = 0;
            // Always 1.0 here, but it is still written as scale_factor, so read_proc_1D multiplies
            // the stored doubles by 1 and gets them back unchanged.
            double sc_fact = 1.0;
            // All three names are appended directly to data_folder, so the folder string must
            // already end with a path separator.
            String p_array = String.Format("{0}1D_real", q.data_folder);
            String p_array_imag = String.Format("{0}1D_imag", q.data_folder);
            String p_param = String.Format("{0}1D_par", q.data_folder);

            //
            // write out the parameters
            //

            try
            {
                ini_writer = new StreamWriter(p_param);
            }
            catch (Exception e)
            {
                util.show_and_log("save_proc_1D(): ", e.Message);
                return -4;
            }

            DateTime dt = DateTime.Now;

            try
            {
                ini_writer.WriteLine("## SpinWorks 4.1 1D parameters for: {0}", q.data_folder);
                ini_writer.WriteLine("## saved:  {0}", dt.ToString());
                // Line breaks become ';' so the title fits on one line. A "\r\n" pair turns into
                // ";;", which read_proc_1D turns back into "\r\n".
                String s = gp.plot_title.Replace('\n',';');
                s = s.Replace('\r',';');
                ini_writer.WriteLine("title= {0}", s);
                ini_writer.WriteLine("size= {0}", q.SI);
                // SW_main.num_format formats these numbers, and read_proc_1D parses them with '.'
                // as the decimal separator, so the two must agree for a saved file to load again.
                ini_writer.WriteLine(String.Format(SW_main.num_format, "sf= {0:F8}", q.SF));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "sf_trans= {0:F8}", q.SFO1));
                // Stored in Hz by multiplying q.SW by q.SFO1. For example 10 × 400.0 gives sw=
                // 4000.000, and read_proc_1D divides by sf_trans to get 10 back.
                ini_writer.WriteLine(String.Format(SW_main.num_format, "sw= {0:F3}", q.SFO1 * q.SW));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "scale_factor= {0:F4}", sc_fact));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "vscale= {0:G8}", gp.expt_scale));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "ymax= {0:F3}", gp.data_max));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "data_max= {0:F2}", gp.data_max));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "freq1= {0:F4}", gp.freq1));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "freq2= {0:F4}", gp.freq2));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "integ_scale= {0:F12}", gp.integ_scale));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "integ_cal= {0:F12}", gp.integ_cal));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi1_freq1= {0:F4}", gp.roi_1_f2_left));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi1_freq2= {0:F4}", gp.roi_1_f2_right));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi2_freq1= {0:F4}", gp.roi_2_f2_left));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi2_freq2= {0:F4}", gp.roi_2_f2_right));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi3_freq1= {0:F4}", gp.roi_3_f2_left));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi3_freq2= {0:F4}", gp.roi_3_f2_right));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "phase0= {0:F4}", q.PHC0));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "phase1= {0:F4}", q.PHC1));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "wdw= {0}", q.WDW));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "lb= {0:F4}", q.LB));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "gf= {0:F4}", q.GB));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "ssb= {0:F4}", q.ssb));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "x_size= {0:F1}", gp.plot_xsize));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "y_size= {0:F1}", gp.plot_ysize));
                // Booleans are written with default formatting as True or False, which
                // Convert.ToBoolean in the readers accepts.
                ini_writer.WriteLine(String.Format("plot_axis= {0}", gp.plot_axis));
                ini_writer.WriteLine(String.Format("plot_frame= {0}", gp.plot_frame));
                ini_writer.WriteLine(String.Format("plot_integrals= {0}", gp.plot_integrals));
                ini_writer.WriteLine(String.Format("plot_parameters= {0}", gp.plot_parameters));
                ini_writer.WriteLine(String.Format("plot_peak_labels= {0}", gp.plot_peak_labels));
                ini_writer.WriteLine(String.Format("plot_simulated= {0}", gp.plot_simulated));
                ini_writer.WriteLine(String.Format("plot_spectrum= {0}", gp.plot_spectrum));
                ini_writer.WriteLine(String.Format("plot_grid= {0}", gp.plot_grid));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "axis_font_height= {0:F1}", gp.axis_font_height));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "peak_font_height= {0:F1}", gp.peak_font_height));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "integ_font_height= {0:F1}", gp.integ_font_height));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "title_font_height= {0:F1}", gp.title_font_height));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "par_font_height= {0:F1}", gp.par_font_height));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "spect_pen_thickness= {0:F2}", gp.spect_pen_thickness));
                // Tells read_proc_1D to read 8-byte doubles from both data files. Without this
                // line the reader reads 4-byte integers for the real part and reads nothing from
                // the imaginary file.
                ini_writer.WriteLine("double_data= true");

            }
            catch (Exception e)
            {
                util.show_and_log("save_proc_1D() raised the following exception: ", e.Message);

                // Closed before returning so the partly written parameter file is released.
                ini_writer.Close();
                return -3;
            }
            ini_writer.Close();

            //
            // write out the real data
            //

            try
            {
                // FileMode.Create truncates an existing 1D_real, so values from an earlier, longer
                // save do not remain at its end.
                fs = new FileStream(p_array, FileMode.Create);
                bw = new BinaryWriter(fs);
            }
            catch (Exception e)
            {
                util.show_and_log("save_proc_1D(): ", e.Message);
                return -3;
            }

            // With a null array the file is still created and left empty, and nothing is added to
            // the count.
            if (gp.data_array != null)
            {
                // BinaryWriter writes each double as 8 little-endian bytes. For example q.SI =
                // 8192 gives 65536 bytes in this file.
                for (i = 0; i < q.SI; i++)
                {
                    bw.Write(gp.data_array[i]);
                    num_bytes += 8;
                }
            }

            fs.Close();
            bw.Close();

            //
            // write out the imaginary data
            //

            try
            {
                fs = new FileStream(p_array_imag, FileMode.Create);
                bw = new BinaryWriter(fs);
            }
            catch (Exception e)
            {
                util.show_and_log("save_proc_1D(): ", e.Message);
                return -2;
            }

            // Same pattern for the imaginary part. The count grows by another 8 × q.SI bytes when
            // gp.i_data_array is present.
            if (gp.i_data_array != null)
            {
                for (i = 0; i < q.SI; i++)
                {
                    bw.Write(gp.i_data_array[i]);
                    num_bytes += 8;
                }
            }

            fs.Close();
            bw.Close();
            if (gp.log_on)
                util.log_error(String.Format("save_proc_1D(): bytes written = {0}", num_bytes));
 
            // At most 16 × q.SI on success. Zero means neither array was present or q.SI was 0.
            return num_bytes;
        }

        /// <summary>
        /// Reads processed 1D data from 1D_par (settings), 1D_real (real) and 1D_imag (imaginary)
        /// in q.data_folder. It updates gp, p and q and returns the number of bytes read. It returns
        /// -1 for a data type other than 0 or 1, -2 if 1D_par is missing, -3 on a bad parameter
        /// line or an unopenable 1D_real, -4 on a short 1D_real, -5 if 1D_imag cannot be opened,
        /// and -6 on a short 1D_imag.
        /// </summary>
        public static int read_proc_1D(global_par gp, data_par p, data_par q)
        {
            String Buff;
            // Splitting on both ' ' and '=' with empty entries removed makes "sf= 400.13" and
            // "sf=400.13" both yield {"sf", "400.13"}.
            Char[] delimiters = { ' ', '=' };
            String[] parameter;
            double sc_fact = 1.0;
            bool double_data = false;

            // A fixed '.' decimal separator makes parsing independent of the machine's culture.
            // For example "0.3000" reads as 0.3 even where ',' is the local separator.
            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";

            int SI = 0;
            int i,num_bytes = 0;
            // Defaults that stand when the file lacks the key. SF 500.0 passes the range test
            // below, and SW_hz 0.0 leaves the frequency axis as it is.
            double SF = 500.0;
            double SW_hz = 0.0;

            BinaryReader br;
            StreamReader ini_reader;
            FileStream fs;

            if (q.data_type != 0 && q.data_type != 1)          
                return -1;

            String p_array = String.Format("{0}1D_real", q.data_folder);
            String p_array_imag = String.Format("{0}1D_imag", q.data_folder);
            String p_param = String.Format("{0}1D_par", q.data_folder);

            //
            // get the parameters
            //

            try
            {
                ini_reader = new StreamReader(p_param);
            }
            catch (Exception e)
            {
                if (!gp.auto_load)
                    util.show_and_log("read_proc_1D(): ", e.Message);
                return -2;
            }

            sc_fact = 1.0;
            while ((Buff = ini_reader.ReadLine()) != null)
            {
                // Lines of three characters or fewer are skipped. The "##" header lines are
                // longer, but their first token "##" matches no key, so they pass through with no
                // effect.
                if (Buff.Length > 3)
                {
                    // Each key is tested in its own try block against parameter[0]. A key with no
                    // value, such as "size=", makes parameter[1] throw, and the read ends with -3
                    // before any data is loaded. Settings parsed from earlier lines stay applied.
                    parameter = Buff.Split(delimiters,StringSplitOptions.RemoveEmptyEntries);

                    try
                    {
                        if (Equals(parameter[0], "title"))
                        {
                            // Removes the first seven characters, "title= ", so the rest of the
                            // raw line, spaces included, becomes the title. Any ";;" pairs turn
                            // back into line breaks.
                            String s = Buff.Remove(0, 7);
                            gp.plot_title = s.Replace(";;", "\r\n");
                        }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        // Kept in a local and compared with q.SI after the loop, so resizing
                        // happens only once even if the key repeats.
                        if (Equals(parameter[0], "size"))
                            SI = System.Convert.ToInt32(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "sf"))
                            SF = System.Convert.ToDouble(parameter[1], provider);
                        // The range test runs on every line, not only on sf lines. It passes while
                        // SF still holds its default, and an sf above 10000 or below 0.1 stops the
                        // read with -3.
                        if (SF > 10000.0 || SF < 0.1)
                            throw new Exception("sf out of range");
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "sf_trans"))
                        {
                            // Both data_par objects get the transmitter frequency here. Because
                            // the sw and SF conversions run after the loop, the order of keys in
                            // the file does not matter.
                            q.SFO1 = System.Convert.ToDouble(parameter[1], provider);
                            p.SFO1 = q.SFO1;
                        }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "sw"))
                        {
                            SW_hz = System.Convert.ToDouble(parameter[1], provider);
                            // An sw above 100000000 Hz is rejected with -3.
                            if (SW_hz > 100000000.0 || SF < 0.001)
                                throw new Exception("sw out of range");
                        }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        // Multiplies every value read from both data files, which lets a file
                        // store scaled numbers.
                        if (Equals(parameter[0], "scale_factor"))
                            sc_fact = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "vscale"))
                            gp.expt_scale = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "data_max"))
                            gp.data_max = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "integ_scale"))
                            gp.integ_scale = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "integ_cal"))
                            gp.integ_cal = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "freq1"))
                            gp.freq1 = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "freq2"))
                            gp.freq2 = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi1_freq1"))
                            gp.roi_1_f2_left = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi1_freq2"))
                            gp.roi_1_f2_right = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi2_freq1"))
                            gp.roi_2_f2_left = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi2_freq2"))
                            gp.roi_2_f2_right = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi3_freq1"))
                            gp.roi_3_f2_left = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi3_freq2"))
                            gp.roi_3_f2_right = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        // Phase values go into p only, while the window values further down go
                        // into q.
                        if (Equals(parameter[0], "phase0"))
                            p.PHC0 = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "phase1"))
                            p.PHC1 = System.Convert.ToDouble(parameter[1],provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        // wdw is parsed as an integer, so a value such as "1.0" fails
                        // Convert.ToInt32 and returns -3.
                        if (Equals(parameter[0], "wdw"))
                            q.WDW = System.Convert.ToInt32(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "lb"))
                            q.LB = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "gf"))
                            q.GB = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "ssb"))
                            q.ssb = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "x_size"))
                            gp.plot_xsize = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "y_size"))
                            gp.plot_ysize = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        // Convert.ToBoolean accepts "True" or "False" in any letter case. Anything
                        // else, such as "1", returns -3.
                        if (Equals(parameter[0], "plot_axis"))
                            gp.plot_axis = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_frame"))
                            gp.plot_frame = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_integrals"))
                            gp.plot_integrals = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_parameters"))
                            gp.plot_parameters = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_peak_labels"))
                            gp.plot_peak_labels = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_simulated"))
                            gp.plot_simulated = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "plot_spectrum"))
                            gp.plot_spectrum = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_title_flag"))
                            gp.plot_title_flag = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_grid"))
                            gp.plot_grid = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        // Font heights and pen thickness are parsed as single precision, using the
                        // same '.' separator.
                        if (Equals(parameter[0], "axis_font_height"))
                            gp.axis_font_height = System.Convert.ToSingle(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "peak_font_height"))
                            gp.peak_font_height = System.Convert.ToSingle(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "integ_font_height"))
                            gp.integ_font_height = System.Convert.ToSingle(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "title_font_height"))
                            gp.title_font_height = System.Convert.ToSingle(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "par_font_height"))
                            gp.par_font_height = System.Convert.ToSingle(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "spect_pen_thickness"))
                            gp.spect_pen_thickness = System.Convert.ToSingle(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        // Only a true value switches the data reads below to 8-byte doubles. Files
                        // without this key are read as 4-byte integers.
                        if (Equals(parameter[0], "double_data"))
                            double_data = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("read_proc_1D(): " + Buff, e.Message);
                        return -3;
                    }
                }
            }

            ini_reader.Close();

            // A size different from the current one updates both data_par objects and calls
            // util.free_proc and util.alloc_proc with the new sizes before the data loops, which
            // index q.SI entries.
            if (SI != q.SI)
            {
                p.SI = SI;
                q.SI = p.SI;
                // Hz per point from the current width in ppm. For example SW 10 with SFO1 400 and
                // SI 8192 gives 4000 / 8192 ≈ 0.488. An sw key replaces this below with SW_hz /
                // SI.
                q.hzperpt = q.SW * q.SFO1 / q.SI;
                util.free_proc(gp);
                util.alloc_proc(gp, p, q);
            }

            // A changed reference frequency moves the value later used as freq1: offset = (SFO1 −
            // SF) × 10^6 plus half the width in Hz. With SFO1 400.0012, SF 400.0 and 10 ppm, this
            // gives 1200 + 2000 ≈ 3200 Hz.
            if (SF != q.SF)
            {
                q.SF = SF;
                p.SF = q.SF;
                q.offset = (q.SFO1 - p.SF) * 1000000.0 + q.SW * q.SFO1 / 2.0;
            }

            // Runs after the SF block so the offset is recomputed with the width from the file
            // rather than the old q.SW. Continuing the example, 4000 Hz at 400.0012 MHz gives q.SW
            // ≈ 10, offset ≈ 3200, freq1 = 3200 and freq2 = −800.
            if (SW_hz != 0.0)
            {
                q.SW = SW_hz / q.SFO1;
                q.hzperpt = SW_hz / q.SI;
                q.offset = (q.SFO1 - p.SF) * 1000000.0 + q.SW * q.SFO1 / 2.0;

                gp.freq1 = q.offset;
                gp.freq2 = q.offset - SW_hz;

            }

            //
            // open and read the real data
            //

            try
            {
                // Opened read-only with FileShare.Read, so other readers can have the file open at
                // the same time.
                fs = new FileStream(p_array, FileMode.Open, FileAccess.Read, FileShare.Read);
                br = new BinaryReader(fs);
            }
            catch (Exception e)
            {
                util.show_and_log("read_proc_1D(): ", e.Message);
                return -3;
            }

            try
            {
                for (i = 0; i < q.SI; i++)
                {
                    // The element size follows double_data: 8 bytes per value when true, otherwise
                    // a 4-byte integer. A file with fewer than q.SI values throws
                    // EndOfStreamException and returns -4.
                    if (double_data)
                    {
                        gp.data_array[i] = br.ReadDouble() * sc_fact;
                        num_bytes += 8;
                    }
                    else
                    {
                        // Integer data becomes double through sc_fact. For example a stored 1500
                        // with scale_factor 2.0 becomes 3000.0.
                        gp.data_array[i] = br.ReadInt32() * sc_fact;
                        num_bytes += 4;
                    }
                }
            }
            catch (Exception e)
            {
                util.show_and_log("read_proc_1D(): ", e.Message);
                return -4;
            }

            fs.Close();
            br.Close();
            try
            {
                fs = new FileStream(p_array_imag, FileMode.Open, FileAccess.Read, FileShare.Read);
                br = new BinaryReader(fs);

            }
            catch (Exception e)
            {
                util.show_and_log("read_proc_1D() exception: ", e.Message);
                return -5;
            }

            try
            {
                // The imaginary part is read only in the double format. When double_data is false
                // the loop reads nothing and gp.i_data_array keeps its previous contents.
                for (i = 0; i < q.SI; i++)
                {
                    if (double_data)
                    {
                        gp.i_data_array[i] = br.ReadDouble() * sc_fact;
                        num_bytes += 8;
                    }
                    

                }
            }
            catch (Exception e)
            {
                util.show_and_log("read_proc_1D() exception: ", e.Message);
                return -6;
            }

            fs.Close();

            br.Close();

            // A read that loaded any values switches the display to mode 0. read_proc_2D sets mode
            // 1 in the same way.
            if (num_bytes > 0)
                gp.display_mode = 0;
            if (gp.log_on)
                util.log_error(String.Format("read_proc_1D(): bytes read = {0}", num_bytes));
 
            return num_bytes;
        }

        /// <summary>
        /// Writes 2D_par and, unless par_only is set, the rr, ri, ir and ii quadrant arrays as
        /// 4-byte integers in row order: q_f1.SI rows of q.SI values. A null array is skipped
        /// without creating its file. Returns the bytes written, 1 when only parameters were saved,
        /// -1 for a data type other than 0 or 1, -4 if 2D_par cannot be created, and -3 for any
        /// other failure.
        /// </summary>
        public static int save_proc_2D(bool par_only, global_par gp, data_par q, data_par q_f1)
        {
            BinaryWriter bw;
            StreamWriter ini_writer;
            FileStream fs;
            int i,j;
            int num_bytes = 0;
            double sc_fact  = 1.0;
            // Values are stored as integers, so they are divided by sc_fact to stay within Int32
            // (maximum 2147483647). With data_max_2D 4.0e9, sc_fact is 2 and a 3.0e9 point is
            // stored as 1500000000. At or below 2.0e9 the factor stays 1.
            if (gp.data_max_2D > 2.0e9)
                sc_fact = gp.data_max_2D / 2.0e9;

            // The type check comes after sc_fact is computed but before any file is touched, so an
            // unsupported type leaves the folder unchanged.
            if (q.data_type != 0 && q.data_type != 1)
                return -1;

            String p_array_rr = String.Format("{0}2D_rr", q.data_folder);
            String p_array_ri = String.Format("{0}2D_ri", q.data_folder);
            String p_array_ir = String.Format("{0}2D_ir", q.data_folder);
            String p_array_ii = String.Format("{0}2D_ii", q.data_folder);
            String p_param = String.Format("{0}2D_par", q.data_folder);

            //
            // write out the parameters
            //

            try
            {
                ini_writer = new StreamWriter(p_param);
            }
            catch (Exception e)
            {
                util.show_and_log("save_proc_2D(): " + p_param, e.Message);
                return -4;
            }

            DateTime dt = DateTime.Now;

            try
            {
                ini_writer.WriteLine("## SpinWorks 4.1 2D parameters for: {0}", q.data_folder);
                ini_writer.WriteLine("## saved:  {0}", dt.ToString());
                // A null title is replaced with a blank in gp itself, so Replace below has a
                // string to work on. The reader then gets " " back.
                if (gp.plot_title == null)
                    gp.plot_title = " ";
                String s = gp.plot_title.Replace('\n', ';');
                s = s.Replace('\r', ';');
                ini_writer.WriteLine("title= {0}", s);

                // Direct-dimension values come from q, and indirect ones with the _f1 suffix come
                // from q_f1. read_proc_2D routes each suffix back to the matching object.
                ini_writer.WriteLine("size= {0}", q.SI);
                ini_writer.WriteLine("size_f1= {0}", q_f1.SI);
                ini_writer.WriteLine(String.Format(SW_main.num_format, "sf= {0:F8}", q.SF));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "sf_f1= {0:F8}", q_f1.SF));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "sf_trans= {0:F8}", q.SFO1));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "sf_trans_f1= {0:F8}", q_f1.SFO1));
                // Widths are saved in Hz (ppm × SFO1) in both dimensions, as in the 1D format.
                ini_writer.WriteLine(String.Format(SW_main.num_format, "sw= {0:F3}", q.SFO1 * q.SW));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "sw_f1= {0:F3}", q_f1.SFO1 * q_f1.SW));
                // Eight decimals keep the ratio precise, so that read_proc_2D, which multiplies
                // each stored integer by it, restores values close to the originals.
                ini_writer.WriteLine(String.Format(SW_main.num_format, "scale_factor= {0:F8}", sc_fact));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi1_freq1= {0:F4}", gp.roi_1_f2_left));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi1_freq2= {0:F4}", gp.roi_1_f2_right));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi1_freq1_indirect= {0:F4}", gp.roi_1_f1_left));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi1_freq2_indirect= {0:F4}", gp.roi_1_f1_right));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi2_freq1= {0:F4}", gp.roi_2_f2_left));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi2_freq2= {0:F4}", gp.roi_2_f2_right));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi2_freq1_indirect= {0:F4}", gp.roi_2_f1_left));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi2_freq2_indirect= {0:F4}", gp.roi_2_f1_right));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi3_freq1= {0:F4}", gp.roi_3_f2_left));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi3_freq2= {0:F4}", gp.roi_3_f2_right));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi3_freq1_indirect= {0:F4}", gp.roi_3_f1_left));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "roi3_freq2_indirect= {0:F4}", gp.roi_3_f1_right));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "phase0= {0:F4}", q.PHC0));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "phase1= {0:F4}", q.PHC1));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "phase0_f1= {0:F4}", q_f1.PHC0));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "phase1_f1= {0:F4}", q_f1.PHC1));
                // The lp_* values are saved only for q_f1 and are read back into both q_f1 and
                // p_f1.
                ini_writer.WriteLine(String.Format(SW_main.num_format, "lp_f1= {0}", q_f1.lp));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "lp_coef_f1= {0}", q_f1.lp_coef));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "lp_cutoff_f1= {0:F4}", q_f1.lp_cutoff));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "lp_input_f1= {0}", q_f1.lp_input));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "lp_pred_f1= {0}", q_f1.lp_pred));
                ini_writer.WriteLine("wdw= {0}", q.WDW);
                ini_writer.WriteLine("wdw_f1= {0}", q_f1.WDW);
                ini_writer.WriteLine(String.Format(SW_main.num_format, "lb= {0:F4}", q.LB));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "lb_f1= {0:F4}", q_f1.LB));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "gf= {0:F4}", q.GB));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "gf_f1= {0:F4}", q_f1.GB));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "ssb= {0:F4}", q.ssb));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "ssb_f1= {0:F4}", q_f1.ssb));
                // A null path writes "f2_path= ", which reads back as no path because the reader
                // requires a second token.
                ini_writer.WriteLine(String.Format("f2_path= {0}", gp.f2_trace_path));
                ini_writer.WriteLine(String.Format("f1_path= {0}", gp.f1_trace_path));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "x_size= {0:F1}", gp.plot_xsize));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "y_size= {0:F1}", gp.plot_ysize));
                ini_writer.WriteLine(String.Format("plot_axis= {0}", gp.plot_axis));
                ini_writer.WriteLine(String.Format("plot_frame= {0}", gp.plot_frame));
                ini_writer.WriteLine(String.Format("plot_integrals= {0}", gp.plot_integrals));
                ini_writer.WriteLine(String.Format("plot_parameters= {0}", gp.plot_parameters));
                ini_writer.WriteLine(String.Format("plot_peak_labels= {0}", gp.plot_peak_labels));
                ini_writer.WriteLine(String.Format("plot_simulated= {0}", gp.plot_simulated));
                ini_writer.WriteLine(String.Format("plot_spectrum= {0}", gp.plot_spectrum));
                ini_writer.WriteLine(String.Format("plot_grid= {0}", gp.plot_grid));
                ini_writer.WriteLine(String.Format("parameters_right= {0}", gp.parameters_right));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "axis_font_height= {0:F1}", gp.axis_font_height));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "peak_font_height= {0:F1}", gp.peak_font_height));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "integ_font_height= {0:F1}", gp.integ_font_height));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "title_font_height= {0:F1}", gp.title_font_height));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "par_font_height= {0:F1}", gp.par_font_height));
                ini_writer.WriteLine(String.Format(SW_main.num_format, "spect_pen_thickness= {0:F2}", gp.spect_pen_thickness));
                // Marks the data files as scaled Int32 rather than float, so read_proc_2D
                // multiplies by scale_factor instead of using ReadSingle.
                ini_writer.WriteLine("float_data= false");

            }
            catch (Exception e)
            {
                util.show_and_log("save_proc_2D() raised the following exception: ", e.Message);

                ini_writer.Close();
                return -3;
            }
            ini_writer.Close();
            // With par_only the settings are saved without touching existing data files, and 1 is
            // returned instead of a byte count.
            if(par_only)
                return 1;
            //
            // write out the rr data
            //
            if (gp.rows_real != null)
            {
                try
                {
                    // FileMode.Create truncates an existing 2D_rr before the new rows are written.
                    fs = new FileStream(p_array_rr, FileMode.Create);
                    bw = new BinaryWriter(fs);
                }
                catch (Exception e)
                {
                    util.show_and_log("save_proc_2D(): " + p_array_rr, e.Message);
                    return -3;
                }

                if (gp.rows_real != null)
                {
                    try
                    {
                        // Row-major order: q_f1.SI rows of q.SI columns. A 256 × 1024 spectrum
                        // gives 262144 values, or 1048576 bytes per quadrant file.
                        for (i = 0; i < q_f1.SI; i++)
                            for (j = 0; j < q.SI; j++)
                            {
                                // The cast truncates toward zero after scaling. For example 2.7 is
                                // stored as 2 and −2.7 as −2.
                                bw.Write((Int32)(gp.rows_real[i, j] / sc_fact));
                                num_bytes += 4;
                            }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("save_proc_2D(): ", e.Message);
                        return -3;
                    }
                    fs.Close();
                    bw.Close();
                }
            }

            //
            // write out the ri data
            //
            if (gp.rows_imag != null)
            {
                try
                {
                    fs = new FileStream(p_array_ri, FileMode.Create);
                    bw = new BinaryWriter(fs);
                }
                catch (Exception e)
                {
                    util.show_and_log("save_proc_2D(): " + p_array_ri, e.Message);
                    return -3;
                }
                if (gp.rows_imag != null)
                {
                    try
                    {
                        for (i = 0; i < q_f1.SI; i++)
                            for (j = 0; j < q.SI; j++)
                            {
                                bw.Write((Int32)(gp.rows_imag[i, j] / sc_fact));
                                num_bytes += 4;
                            }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("save_proc_2D(): ", e.Message);
                        return -3;
                    }

                    fs.Close();
                    bw.Close();
                }
            }

            //
            // write out the ir data
            //
            if (gp.irows_real != null)
            {
                try
                {
                    fs = new FileStream(p_array_ir, FileMode.Create);
                    bw = new BinaryWriter(fs);
                }
                catch (Exception e)
                {
                    util.show_and_log("save_proc_2D(): " + p_array_ir, e.Message);
                    return -3;
                }

                if (gp.irows_real != null)
                {
                    try
                    {
                        for (i = 0; i < q_f1.SI; i++)
                            for (j = 0; j < q.SI; j++)
                            {
                                bw.Write((Int32)(gp.irows_real[i, j] / sc_fact));
                                num_bytes += 4;
                            }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("save_proc_2D(): ", e.Message);
                        return -3;
                    }
                    fs.Close();
                    bw.Close();
                }
            }

            //
            // write out the ii data
            //

            if (gp.irows_imag != null)
            {
                try
                {
                    fs = new FileStream(p_array_ii, FileMode.Create);
                    bw = new BinaryWriter(fs);
                }
                catch (Exception e)
                {
                    util.show_and_log("save_proc_2D(): " + p_array_ii, e.Message);
                    return -3;
                }

                if (gp.irows_imag != null)
                {
                    try
                    {
                        for (i = 0; i < q_f1.SI; i++)
                            for (j = 0; j < q.SI; j++)
                            {
                                bw.Write((Int32)(gp.irows_imag[i, j] / sc_fact));
                                num_bytes += 4;
                            }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("save_proc_2D(): ", e.Message);
                        return -3;
                    }

                    fs.Close();
                    bw.Close();
                }
            }
            if (gp.log_on)
                util.log_error(String.Format("save_proc_2D(): bytes written = {0}", num_bytes));
            // Each quadrant file present adds 4 × q.SI × q_f1.SI bytes, so a complete save of all
            // four returns 16 × q.SI × q_f1.SI.
            return num_bytes;
        }

        /// <summary>
        /// Reverses save_proc_2D. It parses 2D_par into p, p_f1, q, q_f1 and gp, then reads
        /// whichever of 2D_rr, 2D_ri, 2D_ir and 2D_ii open into the gp quadrant arrays. Returns the
        /// bytes read, -1 for an unsupported data type, -4 if 2D_par cannot be opened, and -3 for a
        /// bad parameter line or a data file that ends early. A quadrant file that is absent or
        /// empty is skipped and its array left unchanged.
        /// </summary>
        public static int read_proc_2D(global_par gp, data_par p, data_par p_f1, data_par q, data_par q_f1)
        {
            String Buff;
            Char[] delimiters = { ' ', '=' };
            String[] parameter;

            // Same fixed '.' separator as read_proc_1D, so saved numbers parse under any culture.
            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";

            int SI = 0, SI_f1 = 0;

            int i, j, num_bytes = 0;
            // These defaults apply when the keys are absent. Unlike read_proc_1D, no range is
            // enforced on them.
            double SF = 500.0, SF_f1 = 500.0;
            double SW = 0.0, SW_f1 = 0.0;

            BinaryReader br;
            StreamReader ini_reader;
            FileStream fs;
            FileInfo fi = null;
            bool float_data = false;
            double sc_fact = 1.0;
            // Cleared before parsing, so trace paths from a previously loaded spectrum do not
            // survive when 2D_par lacks f2_path or f1_path.
            gp.f2_trace_path = null;
            gp.f1_trace_path = null; 

            if (q.data_type != 0 && q.data_type != 1)
                return -1;

            String p_array_rr = String.Format("{0}2D_rr", q.data_folder);
            String p_array_ri = String.Format("{0}2D_ri", q.data_folder);
            String p_array_ir = String.Format("{0}2D_ir", q.data_folder);
            String p_array_ii = String.Format("{0}2D_ii", q.data_folder);
            String p_param = String.Format("{0}2D_par", q.data_folder);

            //
            // get the parameters
            //

            try
            {
                ini_reader = new StreamReader(p_param);
            }
            catch (Exception e)
            {
                // During automatic loading the absent file is not logged. Either way -4 is
                // returned, and nothing has changed except the cleared trace paths.
                if (!gp.auto_load)
                    Debug.Log(string.Format("read_proc_2D():\n  {0}",e.Message));
                return -4;
            }

            while ((Buff = ini_reader.ReadLine()) != null)
            {
                // Same tokenizing as read_proc_1D. Any key that fails to parse returns -3 at once,
                // except f2_path and f1_path, whose errors are only reported.
                if (Buff.Length > 3)
                {
                    parameter = Buff.Split(delimiters,StringSplitOptions.RemoveEmptyEntries);

                    try
                    {
                        if (Equals(parameter[0], "title"))
                        {
                            String s = Buff.Remove(0, 7);
                            gp.plot_title = s.Replace(";;", "\r\n");
                        }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("title: " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "size"))
                            SI = System.Convert.ToInt32(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("size: " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "size_f1"))
                            SI_f1 = System.Convert.ToInt32(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("size_f1: " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        // Multiplies each integer read from the quadrant files. It has no effect
                        // on the values when float_data is true.
                        if (Equals(parameter[0], "scale_factor"))
                            sc_fact = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("scale_factor: " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "sf"))
                            SF = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("sf: " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "sf_f1"))
                            SF_f1 = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("sf_f1: " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "sf_trans"))
                        {
                            q.SFO1 = System.Convert.ToDouble(parameter[1], provider);
                            p.SFO1 = q.SFO1;
                        }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("sf_trans: " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "sf_trans_f1"))
                        {
                            q_f1.SFO1 = System.Convert.ToDouble(parameter[1], provider);
                            p_f1.SFO1 = q_f1.SFO1;
                        }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("sf_trans_f1: " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "sw"))
                            SW = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("sw: " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "sw_f1"))
                            SW_f1 = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("sw_f1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi1_freq1"))
                            gp.roi_1_f2_left = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("roi1_freq1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi1_freq2"))
                            gp.roi_1_f2_right = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("roi1_freq2: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi1_freq1_indirect"))
                            gp.roi_1_f1_left = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("roi1_freq1_indirect: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi1_freq2_indirect"))
                            gp.roi_1_f1_right = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("roi1_freq2_indirect: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi2_freq1"))
                            gp.roi_2_f2_left = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("roi2_freq1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi2_freq2"))
                            gp.roi_2_f2_right = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("roi2_freq2: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi2_freq1_indirect"))
                            gp.roi_2_f1_left = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("roi2_freq1_indirect: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi2_freq2_indirect"))
                            gp.roi_2_f1_right = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("roi2_freq2_indirect: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi3_freq1"))
                            gp.roi_3_f2_left = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("roi3_freq1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi3_freq2"))
                            gp.roi_3_f2_right = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("roi3_freq2: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi3_freq1_indirect"))
                            gp.roi_3_f1_left = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("roi3_freq1_indirect: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "roi3_freq2_indirect"))
                            gp.roi_3_f1_right = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("roi3_freq2_indirect: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "phase0"))
                            p.PHC0 = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("phase0: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "phase1"))
                            p.PHC1 = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("phase1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "phase0_f1"))
                            p_f1.PHC0 = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("phase0_f1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "phase1_f1"))
                            p_f1.PHC1 = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("phase1_f1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "wdw"))
                            q.WDW = System.Convert.ToInt32(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("wdw: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "wdw_f1"))
                            q_f1.WDW = System.Convert.ToInt32(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("wdw1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "lb"))
                            q.LB = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("lb: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "lb_f1"))
                            q_f1.LB = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("lb_f1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "gf"))
                            q.GB = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("gf: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "gf_f1"))
                            q_f1.GB = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("gf_f1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "ssb"))
                            q.ssb = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("ssb: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "ssb_f1"))
                            q_f1.ssb = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("ssb_f1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "lp_f1"))
                        {
                            q_f1.lp = System.Convert.ToInt32(parameter[1]);
                            p_f1.lp = q_f1.lp;
                        }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("lp_f1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "lp_coef_f1"))
                        {
                            q_f1.lp_coef = System.Convert.ToInt32(parameter[1]);
                            p_f1.lp_coef = q_f1.lp_coef;
                        }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("lp_coef_f1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "lp_cutoff_f1"))
                        {
                            q_f1.lp_cutoff = System.Convert.ToDouble(parameter[1], provider);
                            p_f1.lp_cutoff = q_f1.lp_cutoff;
                        }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("lp_cutoff_f1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "lp_input_f1"))
                        {
                            q_f1.lp_input = System.Convert.ToInt32(parameter[1]);
                            p_f1.lp_input = q_f1.lp_input;
                        }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("rlp_input_f1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "lp_pred_f1"))
                        {
                            q_f1.lp_pred = System.Convert.ToInt32(parameter[1]);
                            p_f1.lp_pred = q_f1.lp_pred;
                        }
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("rlp_pred_f1: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        // The Length test lets an empty path line leave the trace path null
                        // instead of throwing.
                        if (Equals(parameter[0], "f2_path") && parameter.Length > 1)
                            gp.f2_trace_path = parameter[1];
                    }
                    catch (Exception e)
                    {
                        // An error on a trace path is only reported, and parsing continues with
                        // the next key.
                        util.show_and_log("f2_path: " + Buff, e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "f1_path") && parameter.Length > 1)
                            gp.f1_trace_path = parameter[1];
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("f1_path: " + Buff, e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "x_size"))
                            gp.plot_xsize = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("x_size: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "y_size"))
                            gp.plot_ysize = System.Convert.ToDouble(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("y_size: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_axis"))
                            gp.plot_axis = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("plot_axis: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_frame"))
                            gp.plot_frame = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("plot_frame: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_integrals"))
                            gp.plot_integrals = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("plot_integrals: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_parameters"))
                            gp.plot_parameters = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("plot_parameters: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_peak_labels"))
                            gp.plot_peak_labels = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("plot_peak_labels: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_simulated"))
                            gp.plot_simulated = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("plot_simulated: " + Buff, e.Message);
                        return -3;
                    }

                    try
                    {
                        if (Equals(parameter[0], "plot_spectrum"))
                            gp.plot_spectrum = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("plot_spectrum: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_title_flag"))
                            gp.plot_title_flag = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("plot_title_flag: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "plot_grid"))
                            gp.plot_grid = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("plot_grid: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "parameters_right"))
                            gp.parameters_right = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("parameters_right: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "axis_font_height"))
                            gp.axis_font_height = System.Convert.ToSingle(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("axis_font_height: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "peak_font_height"))
                            gp.peak_font_height = System.Convert.ToSingle(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("peak_font_height: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "integ_font_height"))
                            gp.integ_font_height = System.Convert.ToSingle(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("integral_font_height: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "title_font_height"))
                            gp.title_font_height = System.Convert.ToSingle(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("title_font_height: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "par_font_height"))
                            gp.par_font_height = System.Convert.ToSingle(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("par_font_height: " + Buff, e.Message);
                        return -3;
                    }
                    try
                    {
                        if (Equals(parameter[0], "spect_pen_thickness"))
                            gp.spect_pen_thickness = System.Convert.ToSingle(parameter[1], provider);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("spect_pen_thickness: " + Buff, e.Message);
                        return -3;
                    }
                    // Files from save_proc_2D say false here. A true value switches the quadrant
                    // reads to ReadSingle with no scaling.
                    try
                    {
                        if (Equals(parameter[0], "float_data"))
                            float_data = System.Convert.ToBoolean(parameter[1]);
                    }
                    catch (Exception e)
                    {
                        util.show_and_log("plot_axis: " + Buff, e.Message);
                        return -3;
                    }
                }
            }
            ini_reader.Close();

            // Both dimensions are updated as in read_proc_1D, but no arrays are allocated here.
            // gp.rows_real and the other quadrant arrays must already hold q_f1.SI × q.SI values,
            // or the read loops throw and return -3.
            if (SI != q.SI)
            {
                p.SI = SI;
                
                q.SI = p.SI;
                // Uses the q.SW still held from before. An sw key in the file replaces this value
                // further down.
                q.hzperpt = q.SW * q.SFO1 / q.SI;

            }

            if (SF != q.SF)
            {
                q.SF = SF;
                p.SF = q.SF;
                // Same offset formula as read_proc_1D, now with the new SF.
                q.offset = (q.SFO1 - p.SF) * 1000000.0 + q.SW * q.SFO1 / 2.0;
            }
            // The indirect dimension repeats the same steps with q_f1 and p_f1.
            if (SI_f1 != q_f1.SI)
            {
                p_f1.SI = SI_f1;
                q_f1.SI = p_f1.SI;
                q_f1.hzperpt = q_f1.SW * q_f1.SFO1 / q_f1.SI;
 
            }

            if (SF_f1 != q_f1.SF)
            {
                q_f1.SF = SF_f1;
                p_f1.SF = q_f1.SF;
                q_f1.offset = (q_f1.SFO1 - p_f1.SF) * 1000000.0 + q_f1.SW * q_f1.SFO1 / 2.0;
            }
     
            // Converts the width in Hz back to ppm. For example sw= 6000 with SFO1 600 gives q.SW
            // 10 and, for SI 2048, about 2.93 Hz per point. freq1 and freq2 then span offset down
            // to offset − SW.
            if (SW != 0.0)
            {
                q.SW = SW / q.SFO1;
                q.hzperpt = SW / q.SI;
                q.offset = (q.SFO1 - p.SF) * 1000000.0 + q.SW * q.SFO1 / 2.0;

                gp.freq1 = q.offset;
                gp.freq2 = q.offset - SW;

            }
     
            // For the indirect axis the edges go to freq1_indirect and freq2_indirect. When sw_f1
            // is absent, both they and q_f1.SW stay unchanged.
            if (SW_f1 != 0.0)
            {
                q_f1.SW = SW_f1 / q_f1.SFO1;
                q_f1.hzperpt = SW_f1 / q_f1.SI;
                q_f1.offset = (q_f1.SFO1 - p_f1.SF) * 1000000.0 + q_f1.SW * q_f1.SFO1 / 2.0;

                gp.freq1_indirect = q_f1.offset;
                gp.freq2_indirect = q_f1.offset - SW_f1;
            }

            //
            // open and read the real_real data
            //

            try
            {
                // FileInfo is created first so its Length can tell an empty file from one with
                // data. For a file that does not exist, the FileStream constructor throws, which
                // sets br and fs to null so the quadrant is skipped.
                fi = new FileInfo(p_array_rr);
                fs = new FileStream(p_array_rr, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fs);
            }
            catch (Exception e)
            {
                util.show_and_log("read_proc_2D(): no real-real data??: ",e.Message);
                br = null;
                fs = null;
            }
            // Data is read only when the file opened and is not empty.
            if (br != null && fs != null && fi.Length > 0)
            {
                try
                {
                    for (i = 0; i < q_f1.SI; i++)
                    {
                        for (j = 0; j < q.SI; j++)
                        {
                        
                            // Float files hold raw single values, while integer files are
                            // multiplied by sc_fact cast to float. Both use 4 bytes per value, so
                            // num_bytes grows by 4 either way.
                            if (float_data)
                            {

                                gp.rows_real[i, j] = br.ReadSingle();
                            }
                            else
                            {
                                // For example a stored 1500000000 with scale_factor 2.0 restores
                                // 3.0e9, the value save_proc_2D divided down.
                                gp.rows_real[i, j] = br.ReadInt32() * (float)sc_fact;
                            }
                            num_bytes += 4;
                        }
                    }
                }
                catch (Exception e)
                {
                    util.show_and_log("read_proc_2D():",e.Message);
                    return -3;
                }

               
                fs.Close();
                br.Close();
            }

            //
            // open and read the real_imag data
            //
            try
            {
                fi = new FileInfo(p_array_ri);
                fs = new FileStream(p_array_ri, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fs);
            }
            catch (Exception e)
            {
                // For this and the two later quadrants, an open failure is only logged with
                // gp.scratch_folder, whereas the rr file's failure goes through util.show_and_log.
                util.log_error(e.Message, gp.scratch_folder);
                br = null;
                fs = null;
            }
            if (br != null && fs != null && fi.Length > 0)
            {
                try
                {
                    for (i = 0; i < q_f1.SI; i++)
                    {
                        for (j = 0; j < q.SI; j++)
                        {
                            if (float_data)
                            {
                                gp.rows_imag[i, j] = br.ReadSingle();
                            }
                            else
                            {
                                gp.rows_imag[i, j] = br.ReadInt32() * (float)sc_fact;
                            }
                            num_bytes += 4;
                        }
                    }
                }
                catch (Exception e)
                {
                    util.show_and_log("read_proc_2D(): ",e.Message);
                    return -3;
                }

                fs.Close();
                br.Close();
            }

            //
            // open and read the imag_real data
            //
            try
            {
                fi = new FileInfo(p_array_ir);
                fs = new FileStream(p_array_ir, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fs);
            }
            catch (Exception e)
            {
                util.log_error(e.Message, gp.scratch_folder);
                br = null;
                fs = null;
            }
            if (br != null && fs != null && fi.Length > 0)
            {
                try
                {
                    for (i = 0; i < q_f1.SI; i++)
                    {
                        for (j = 0; j < q.SI; j++)
                        {
                            if (float_data)
                            {
                                gp.irows_real[i, j] = br.ReadSingle();
                            }
                            else
                            {
                                gp.irows_real[i, j] = br.ReadInt32() * (float)sc_fact;
                            }
                            num_bytes += 4;
                        }
                    }
                }
                catch (Exception e)
                {
                    util.show_and_log("read_proc_2D() ", e.Message);
                    return -3;
                }

                fs.Close();
                br.Close();
            }
            //
            // open and read the imag_imag data
            //
            try
            {
                fi = new FileInfo(p_array_ii);
                fs = new FileStream(p_array_ii, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fs);
            }
            catch (Exception e)
            {
                util.log_error(e.Message, gp.scratch_folder);
                br = null;
                fs = null;
            }
            if (br != null && fs != null && fi.Length > 0)
            {
                try
                {
                    for (i = 0; i < q_f1.SI; i++)
                    {
                        for (j = 0; j < q.SI; j++)
                        {
                            if (float_data)
                            {
                                gp.irows_imag[i, j] = br.ReadSingle();
                            }
                            else
                            {
                                gp.irows_imag[i, j] = br.ReadInt32() * (float)sc_fact;
                            }
                            num_bytes += 4;
                        }
                    }
                }
                catch (Exception e)
                {
                    util.show_and_log("read_proc_2D(): ",e.Message);
                    return -3;
                }

                fs.Close();

                br.Close();
            }

            // The vertical scale places data_max_2D at 80% of gp.dysize. For example dysize 500
            // and data_max_2D 1.0e6 give 0.0004. It uses the data_max_2D already in gp, not a
            // value from the file.
            gp.expt_scale = gp.dysize * 0.8 / gp.data_max_2D;
            // Only a read that loaded some values switches to mode 1. Parameters alone leave the
            // display mode as it was.
            if (num_bytes > 0)
                gp.display_mode = 1;
            if (gp.log_on)
                util.log_error(String.Format("read_proc_2D(): bytes read = {0}", num_bytes));
             
           
            return num_bytes;
        }
        
        /// <summary>
        /// Deletes the 1D and 2D processed files from q.data_folder, 1D files first.
        /// FileInfo.Delete does nothing for a file that does not exist, so absent files pass. Any
        /// other failure, such as a file in use, skips every deletion after it and is only
        /// reported.
        /// </summary>
        public static void delete_proc(data_par q)
        {
            String p_array = String.Format("{0}1D_real", q.data_folder);
            String p_array_imag = String.Format("{0}1D_imag", q.data_folder);
            String p_param = String.Format("{0}1D_par", q.data_folder);
            String p_param_2D = String.Format("{0}2D_par", q.data_folder);
            String p_array_rr = String.Format("{0}2D_rr", q.data_folder);
            String p_array_ri = String.Format("{0}2D_ri", q.data_folder);
            String p_array_ir = String.Format("{0}2D_ir", q.data_folder);
            String p_array_ii = String.Format("{0}2D_ii", q.data_folder);

            FileInfo fi_file;

            //
            //  delete 1D format data
            //

            try
            {
                fi_file = new FileInfo(p_array);
                fi_file.Delete();
                fi_file = new FileInfo(p_array_imag);
                fi_file.Delete();
                fi_file = new FileInfo(p_param);
                fi_file.Delete();

                //
                // delete 2D format data
                //

                fi_file = new FileInfo(p_param_2D);
                fi_file.Delete();
                fi_file = new FileInfo(p_array_rr);
                fi_file.Delete();
                fi_file = new FileInfo(p_array_ri);
                fi_file.Delete();
                fi_file = new FileInfo(p_array_ir);
                fi_file.Delete();
                fi_file = new FileInfo(p_array_ii);
                fi_file.Delete();
            }
            catch (Exception e)
            {
                util.show_and_log("delete_proc(): " + e.Message);
            }
       }


        //
        // save ser slice (2D)
        //

        public static int save_ser(global_par gp, data_par q, data_par q_ind)
        {
            // Writes gp.ser as raw 8-byte doubles to SW_ser in q.data_folder: q_ind.TD rows of
            // q.TD values, with no parameter file. gp.ser must have at least those dimensions.
            // Returns the bytes written, -2 when gp.ser is null, and -3 when the file cannot be
            // created or a write throws.
            BinaryWriter bw;
            FileStream fs;
            int i, j;
            int num_bytes = 0;

            String p_array_ser = String.Format("{0}SW_ser", q.data_folder);

            // The null test comes before the file is created, so an existing SW_ser stays as it
            // was.
            if (gp.ser == null)
                return -2;

            try
            {
                fs = new FileStream(p_array_ser, FileMode.Create);
                bw = new BinaryWriter(fs);
            }
            catch (Exception e)
            {
                util.show_and_log("save_ser(): " + p_array_ser, e.Message);
                return -3;
            }

            try
            {


                // For example 128 × 2048 points give 262144 values and 2097152 bytes.
                for (i = 0; i < q_ind.TD; i++)
                    for (j = 0; j < q.TD; j++)
                    {
                      
                            bw.Write(gp.ser[i, j]);
                            num_bytes += 8;
 
                    }
            }
            catch (Exception e)
            {
                util.show_and_log("save_ser(): ", e.Message);
                return -3;
            }

            fs.Close();
            bw.Close();
            if (gp.log_on)
                util.log_error(String.Format("save_ser(): bytes written = {0}", num_bytes));


            fs.Close();
            bw.Close();

           
            return num_bytes;
        }

        /// <summary>
        /// Writes ext_proc_par, a text record with one key per line. Most keys are followed by a
        /// direct-dimension value and an indirect one from p_ind or q_ind. Returns false if the
        /// file cannot be created or a write throws, and true otherwise.
        /// </summary>
        public static bool save_proc_par(global_par gp, data_par p, data_par q, data_par p_ind, data_par q_ind)
        {
            StreamWriter txt_writer;

            // The StreamWriter below overwrites any earlier ext_proc_par in q.data_folder.
            String p_ext_proc_param = String.Format("{0}ext_proc_par", q.data_folder);

            //
            // open the output file
            //

            try
            {
                txt_writer = new StreamWriter(p_ext_proc_param);
            }
            catch (Exception e)
            {
                util.show_and_log("save_proc_par(): ", e.Message);
                return false;
            }

            try
            {
                // Lines take the form "KEY value" without '=', unlike the key= lines of the 1D and
                // 2D parameter files.
                txt_writer.WriteLine(String.Format("data_folder {0}", q.data_folder));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "DATA_TYPE {0}", q.data_type));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "DATA_MAX {0}", gp.raw_max));
                // TD comes from the q objects, while SI, window, lp and phase values come from the
                // p objects, so callers must pass both pairs in their current state.
                txt_writer.WriteLine(String.Format(SW_main.num_format, "TD {0}  {1}", q.TD, q_ind.TD));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "SI {0}  {1}", p.SI, p_ind.SI));
                // The second AQ_MODE value is taken from p_ind.MC2, not from an aq_mode field.
                txt_writer.WriteLine(String.Format(SW_main.num_format, "AQ_MODE {0}  {1}", q.aq_mode, p_ind.MC2));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "REVERSE {0}  {1}", p.REVERSE, p_ind.REVERSE));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "DECIM {0}", q.DECIM));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "DSPFVS {0}", q.DSPFVS));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "GRPDLY {0}", q.GRPDLY));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "WDW {0}  {1}", p.WDW, p_ind.WDW));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "LB {0}  {1}", p.LB, p_ind.LB));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "GB {0}  {1}", p.GB, p_ind.GB));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "SSB {0}  {1}", p.ssb, p_ind.ssb));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "FCOR {0}  {1}", p.fcor, p_ind.fcor));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "LP {0}  {1}", p.lp, p_ind.lp));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "LP_COEF {0}  {1}", p.lp_coef, p_ind.lp_coef));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "LP_CUTOFF {0}  {1}", p.lp_cutoff, p_ind.lp_cutoff));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "LP_INPUT {0}  {1}", p.lp_input, p_ind.lp_input));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "LP_PRED {0}  {1}", p.lp_pred, p_ind.lp_pred));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "PH_MOD  {0}  {1}", p.PH_mod, p_ind.PH_mod));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "PHC0 {0} {1}", p.PHC0, p_ind.PHC0));
                txt_writer.WriteLine(String.Format(SW_main.num_format, "PHC1 {0} {1}", p.PHC1, p_ind.PHC1));
            }
            catch (Exception e)
            {
                util.show_and_log("save_proc_par() raised the following exception: ", e.Message);

                // Closed before returning false so the partly written file is released.
                txt_writer.Close();
                return false;
            }
            txt_writer.Close();

            return true;
        }

        /// <summary>
        /// Reverses four bytes in place from index, turning a 32-bit value from one byte order into
        /// the other. For example bytes 1, 2, 3, 4 become 4, 3, 2, 1. index + 3 must lie inside the
        /// array.
        /// </summary>
        public static void rev_bytes(byte[] array, int index)
        {
            byte temp;

            temp = array[index];
            array[index] = array[index + 3];
            array[index + 3] = temp;

            temp = array[index + 1];
            array[index + 1] = array[index + 2];
            array[index + 2] = temp;
        }

        /// <summary>
        /// 64-bit form: swaps the pairs (0,7), (1,6), (2,5) and (3,4) relative to index, so eight
        /// bytes end in reverse order. index + 7 must lie inside the array.
        /// </summary>
        public static void rev_bytes_64(byte[] array, int index)
        {
            byte temp;

            temp = array[index];
            array[index] = array[index + 7];
            array[index + 7] = temp;

            temp = array[index + 1];
            array[index + 1] = array[index + 6];
            array[index + 6] = temp;

            temp = array[index + 2];
            array[index + 2] = array[index + 5];
            array[index + 5] = temp;


            temp = array[index + 3];
            array[index + 3] = array[index + 4];
            array[index + 4] = temp;
        }
        /// <summary>
        /// 16-bit form: swaps the bytes at index and index + 1.
        /// </summary>
        public static void rev_bytes_16(byte[] array, int index)

        {
            byte temp;

            temp = array[index];
            array[index] = array[index+1];
            array[index+1] = temp;
        }

        /// <summary>
        /// Parses an acquisition parameter file with lines like "##$KEY= value", stopping at
        /// "##END". Recognised keys go into q, p or both. For LB, GB, WDW, PH_mod, PHC0, PHC1, SSB
        /// and MC2, the file value goes into p and q's copy is set to zero. A value that fails to
        /// parse is logged and skipped, so false comes only when the file cannot be opened. After
        /// the loop it derives aq_mode and dwell from what was read.
        /// </summary>
        public static bool get_par(String FileName, data_par p, data_par q, global_par gp)
        {
            String Buff;
            Char[] delimiters = { ' ', '=' };

            if (gp.log_on) 
                Debug.Log("Opening parameter file:  " + FileName);
            StreamReader ini_reader;
            try
            {
                ini_reader = new StreamReader(FileName);
            }
            catch (Exception e)
            {
                Debug.Log("get_par(), cannot open: " + FileName + " " + e.Message);
                return false;
            }
            while ((Buff = ini_reader.ReadLine()) != null)
            {
                // Keys are matched exactly, so "##$SF" does not catch "##$SFO1" lines and "##$SW"
                // ignores a "##$SW_h" line.
                if (Buff.Length > 3)
                {
                    String[] parameter = Buff.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                    // The end marker stops the scan, so lines after it are never read.
                    if (Equals(parameter[0], "##END"))
                    {
                        break;
                    }


                    try
                    {
                        // Numbers here are parsed with SW_main.num_format, not with the '.'
                        // provider that get_SF and the processed-file readers build.
                        if (Equals(parameter[0], "##$SFO1"))
                        {
                            if(gp.log_on)
                                Debug.Log("getpar()  " + String.Format("SFO1 = {0}", parameter[1]));

                            q.SFO1 = System.Convert.ToDouble(parameter[1], SW_main.num_format);
                            p.SFO1 = q.SFO1;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$SOLVENT"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("Solvent = {0}", parameter[1]));

                            // Angle brackets are stripped, so "<abc>" becomes "abc". PULPROG, NUC1
                            // and INSTRUM keep theirs.
                            q.Solvent =  parameter[1].Replace("<",string.Empty).Replace(">",string.Empty);
                            p.Solvent = q.Solvent;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }

                    try
                    {
                        if (Equals(parameter[0], "##$SFO2"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("SFO2 = {0}", parameter[1]));

                            q.SFO2 = System.Convert.ToDouble(parameter[1], SW_main.num_format);
                            p.SFO2 = q.SFO2;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$SFO3"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("SFO3 = {0}", parameter[1]));

                            q.SFO3 = System.Convert.ToDouble(parameter[1], SW_main.num_format);
                            p.SFO3 = q.SFO3;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }

                    try
                    {
                        // This q.SW is later multiplied by SFO1 to give Hz, so it is treated as
                        // the width in ppm.
                        if (Equals(parameter[0], "##$SW"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("SW = {0}", parameter[1]));

                            q.SW = System.Convert.ToDouble(parameter[1], SW_main.num_format);
                            p.SW = q.SW;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }

                    try
                    {
                        if (Equals(parameter[0], "##$SF"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("SF = {0}", parameter[1]));

                            q.SF = System.Convert.ToDouble(parameter[1], SW_main.num_format);
                            p.SF = q.SF;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$GB"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("GB = {0}", parameter[1]));

                            p.GB = System.Convert.ToDouble(parameter[1], SW_main.num_format);
                            q.GB = 0.0;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }

                    try
                    {
                        if (Equals(parameter[0], "##$LB"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("LB = {0}", parameter[1]));

                            p.LB = System.Convert.ToDouble(parameter[1], SW_main.num_format);
                            q.LB = 0.0;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }

                    try
                    {
                        if (Equals(parameter[0], "##$TD"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("TD = {0}", parameter[1]));

                            // TD goes into q only. get_fid, get_double_fid and get_ser size their
                            // arrays from it.
                            q.TD = System.Convert.ToInt32(parameter[1]);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$DECIM"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("DECIM = {0}", parameter[1]));

                            q.DECIM = System.Convert.ToInt32(parameter[1]);
                        }
                    }
                    catch (Exception e)
                    {
                        // An unreadable DECIM falls back to 2, which the step after the loop turns
                        // into aq_mode 2.
                        Debug.Log(e.Message + " " + gp.scratch_folder);
                        q.DECIM = 2;
                    }

                    try
                    {
                        if (Equals(parameter[0], "##$DSPFVS"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("DSPFVS = {0}", parameter[1]));

                            q.DSPFVS = System.Convert.ToInt32(parameter[1]);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }

                    try
                    {
                        if (Equals(parameter[0], "##$GRPDLY"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("GRPDLY = {0}", parameter[1]));

                            q.GRPDLY = System.Convert.ToDouble(parameter[1], SW_main.num_format);
                            p.GRPDLY = q.GRPDLY;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }


                    try
                    {
                        if (Equals(parameter[0], "##$SI"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("SI = {0}", parameter[1]));

                            // SI goes into both p and q, unlike the processing keys.
                            p.SI = System.Convert.ToInt32(parameter[1]);
                            q.SI = p.SI;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$BYTORDA"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("BYTORDA = {0}", parameter[1]));

                            // BYTORDA decides byte swapping in get_fid and get_ser: 1 is swapped
                            // on a little-endian host, and 0 on a big-endian one.
                            q.BYTORDA = System.Convert.ToInt32(parameter[1]);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$AQ_mod"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("AQ_mod = {0}", parameter[1]));

                            // Copied to both objects. The aq_mode mapping after the loop reads
                            // q.AQ_mod.
                            q.AQ_mod = System.Convert.ToInt32(parameter[1]);
                            p.AQ_mod = q.AQ_mod;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$AQSEQ"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("  file = {0}   AQSEQ = {1}",FileName, parameter[1]));

                            // The AQSEQ value is stored in q.AQORDER.
                            q.AQORDER = System.Convert.ToInt32(parameter[1]);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$DIGMOD"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("DIGMOD = {0}", parameter[1]));

                            q.DIGMOD = System.Convert.ToInt32(parameter[1]);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$NS"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("NS = {0}", parameter[1]));

                            q.NS = System.Convert.ToInt32(parameter[1]);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$PULPROG"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("PULPROG = {0}", parameter[1]));

                            q.pulse_sequence = parameter[1];
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$NUC1"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("NUC1 = {0}", parameter[1]));

                            q.NUC1 = parameter[1];
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$INSTRUM"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("INSTRUM = {0}", parameter[1]));

                            q.INSTRUM = parameter[1];
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }

                    try
                    {
                        if (Equals(parameter[0], "##$WDW"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("WDW = {0}", parameter[1]));

                            p.WDW = System.Convert.ToInt32(parameter[1]);
                            q.WDW = 0;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }

                    try
                    {
                        if (Equals(parameter[0], "##$PH_mod"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("PH_mod = {0}", parameter[1]));

                            p.PH_mod = System.Convert.ToInt32(parameter[1]);
                            q.PH_mod = 0;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$PHC0"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("PHC0 = {0}", parameter[1]));

                            p.PHC0 = System.Convert.ToDouble(parameter[1], SW_main.num_format);
                            q.PHC0 = 0.0;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$PHC1"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("PHC1 = {0}", parameter[1]));

                            p.PHC1 = System.Convert.ToDouble(parameter[1], SW_main.num_format);
                            q.PHC1 = 0.0;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }

                    try
                    {
                        if (Equals(parameter[0], "##$SSB"))
                        {
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("SSB = {0}", parameter[1]));

                            // A positive SSB n becomes p.ssb = 180 / n; for example 2 gives 90.0
                            // and 4 gives 45.0. Zero or a negative value gives 0.0.
                            p.SSB = System.Convert.ToInt32(parameter[1]);
                            q.SSB = 0;
                            if (p.SSB >= 1)
                                p.ssb = 1.0 / p.SSB * 180.0;
                            else
                                p.ssb = 0.0;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$MC2"))
                        {
                            p.MC2 = System.Convert.ToInt32(parameter[1]);
                            q.MC2 = 0;
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("MC2 = {0} ", p.MC2));
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }

                    try
                    {
                        if (Equals(parameter[0], "##$FnMODE"))
                        {

                            q.FnMODE = System.Convert.ToInt32(parameter[1]);
                            p.FnMODE = q.FnMODE;
                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("{0} \nFnMODE = {1} ",FileName, p.FnMODE));
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$DTYPA"))
                        {

                            q.DTYPA = System.Convert.ToInt32(parameter[1]);

                            if (gp.log_on)
                                Debug.Log("getpar()  " + String.Format("{0} \nDTYPA = {1} ", FileName, q.DTYPA));
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }


                    try
                    {
                        if (Equals(parameter[0], "##$REVERSE"))
                        {

                            // Only "yes" sets p.REVERSE. Any other value leaves whatever it held
                            // before.
                            if (Equals(parameter[1], "yes"))
                                p.REVERSE = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_par(): " + Buff + " " + e.Message);
                    }
                }
            }
                // aq_mode comes from AQ_mod: 2 maps to 1, 1 or 3 map to 0, and other values keep
                // the previous aq_mode. A DECIM above 1 then overrides it with 2, so AQ_mod 3 with
                // DECIM 16 ends at 2.
                if (q.AQ_mod == 2)
                    q.aq_mode = 1;

                else if (q.AQ_mod == 1 || q.AQ_mod == 3)
                    q.aq_mode = 0;

                if (q.DECIM > 1)
                    q.aq_mode = 2;
                if (gp.log_on)
                    Debug.Log(string.Format("get_par({0}): aq_mode = {1}",FileName,q.aq_mode));
                // Dwell time is one over the width in Hz. For example SW 20 at SFO1 500 gives
                // 10000 Hz and a dwell of 0.0001.
                q.dwell = 1.0 / (q.SW * q.SFO1);
            // Set once the file has been scanned, whichever individual keys failed.
            gp.expt_read = true;
            ini_reader.Close();
            if (gp.log_on)
                Debug.Log(string.Format("get_par({0}): SW in Hz = {1:F4}", FileName,q.SW * q.SFO1));
            return true;
        }

        /// <summary>
        /// Reads NAME and Date (or Date_) entries from a plain text file into both data_par
        /// objects. Unlike get_par, each line is split only at its first space, so the trimmed
        /// value keeps inner spaces: "NAME my sample" gives "my sample". Returns false only when
        /// the file does not exist.
        /// </summary>
        public static bool get_parm(String FileName, data_par p, data_par q, global_par gp)
        {
            if (!File.Exists(FileName))
            {
                UnityEngine.Debug.Log("get_parm():" + string.Format("Not able to find {0} file",FileName));
                return false;
            }
            // The using block closes the reader even if reading throws.
            using (StreamReader ini_reader = new StreamReader(FileName))
            {
                string buff;
                while ((buff = ini_reader.ReadLine()) != null)
                {
                    if (buff.Length > 3)
                    {
                        // A line with no space yields one element, so a matching key throws on
                        // parameter[1] and only that line is logged.
                        String[] parameter = buff.Split(new char[] { ' ' }, 2);
                        try
                        {
                            if (Equals(parameter[0], "NAME"))
                            {
                                if (gp.log_on)
                                    Debug.Log("getparm()  " + String.Format("Name = {0}", parameter[1].Trim()));
                                q.Name = parameter[1].Trim();
                                p.Name = q.Name;
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.Log("get_parm(): " + buff + " " + e.Message);
                        }
                        try
                        {
                            if (Equals(parameter[0], "Date_") || Equals(parameter[0], "Date"))
                            {
                                if (gp.log_on)
                                    Debug.Log("getparm()  " + String.Format("Date = {0}", parameter[1].Trim()));
                                DateTime converted = new DateTime();
                                // DateTime.TryParse and ToString both follow the current culture,
                                // so a recognised date is rewritten in the local format. Text that
                                // does not parse is kept as written.
                                if (DateTime.TryParse(parameter[1].Trim(), out converted))
                                    q.Date = converted.ToString();
                                else
                                    q.Date = parameter[1].Trim();
                                        
                                p.Date = q.Date;
                            }
                        }

                        catch (Exception e)
                        {
                            Debug.Log("get_parm(): " + buff + " " + e.Message);
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Reads only the ##$SF value from a parameter file into q.SF and p.SF, stopping at ##END.
        /// Lines whose value fails to parse are logged. Returns true even when no SF line is found,
        /// in which case the old value stays.
        /// </summary>
        public static bool get_SF(String FileName, data_par p, data_par q, global_par gp)
        {
            String Buff;
            Char[] delimiters = { ' ', '=' };

            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";

            StreamReader ini_reader;
            try
            {
                ini_reader = new StreamReader(FileName);
            }
            catch (Exception e)
            {
                Debug.Log("get_SF: cannot open: " + FileName + " " + e.Message);
                return false;
            }
            while ((Buff = ini_reader.ReadLine()) != null)
            {
                if (Buff.Length > 3)
                {
                    String[] parameter = Buff.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                    if (Equals(parameter[0], "##END"))
                    {
                        break;
                    }
                    try
                    {
                        if (Equals(parameter[0], "##$SF"))
                        {
                            // Parsed with the '.' provider, so "##$SF= 400.13" gives 400.13 for
                            // both objects under any culture.
                            q.SF = System.Convert.ToDouble(parameter[1], provider);
                            p.SF = q.SF;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("get_SF(): " + Buff + " " + e.Message);
                    }
                }
            }
            ini_reader.Close();
            return true;
        }
        /// <summary>
        /// Loads a time-domain signal of q.TD 4-byte integers into a new gp.fid, swapping byte
        /// order as q.BYTORDA requires, and returns the bytes counted. Returns -1 if the file
        /// cannot be opened and -2 if the array cannot be allocated. A file shorter than TD values
        /// ends the read early and lowers q.TD to the number of whole values read.
        /// </summary>
        public static int get_fid(String file_name, data_par q, global_par gp)
        {
            FileStream fs;
            int num_bytes = 0;

            try
            {
                fs = new FileStream(file_name, FileMode.Open, FileAccess.Read); ;
            }
            catch (Exception e)
            {
                Debug.Log("get_fid(): cannot open: " + file_name + " " + e.Message);
                return -1;
            }
            BinaryReader br = new BinaryReader(fs);

            util.free_fid(gp);

            try
            {
                // A new double array starts zeroed, so entries after a short read stay 0.0.
                gp.fid = new double[q.TD];
            }
            catch (Exception e)
            {
                fs.Close();
                br.Close();
                Debug.Log("get_fid(): cannot allocate space for fid " + file_name + " " + e.Message);
                return -2;
            }
            byte[] bb = new byte[4];
            for (int i = 0; i < q.TD; i++)
            {
                try
                {
                    // At the end of the file, ReadBytes returns fewer than four bytes instead of
                    // throwing. The swap or BitConverter.ToInt32 then throws, and the catch below
                    // handles the short file.
                    bb = br.ReadBytes(4);

                    num_bytes += 4;

                    // Swaps only when file and host order differ: BYTORDA 1 on a little-endian
                    // host, or 0 on a big-endian host. For bytes 00 00 01 00 with BYTORDA 1 on a
                    // little-endian host, the swap gives 00 01 00 00 and the value 256.
                    if (q.BYTORDA == 1 && !SW_main.BIG_ENDIAN)
                        rev_bytes(bb, 0);
                    else if (q.BYTORDA == 0 && SW_main.BIG_ENDIAN)
                        rev_bytes(bb, 0);
                    gp.fid[i] = System.BitConverter.ToInt32(bb, 0);
                }
                catch (Exception e)
                {
                    Debug.Log("get_fid(): FID size less than TD???" + file_name + " " + e.Message);
                    // num_bytes already includes the failed read, so subtracting 4 leaves the
                    // whole values read. With TD 1024 and a file of 100 values, num_bytes is 404
                    // and q.TD becomes 100.
                    q.TD = (num_bytes - 4) / 4;
                    for (int j = num_bytes - 4; j < q.TD; j++)
                        gp.fid[j] = 0.0;

                    break;
                }
            }
            fs.Close();
            br.Close();
            return num_bytes;
        }

        /// <summary>
        /// Loads q.TD 8-byte doubles into a new gp.fid with no byte swapping. Returns the bytes
        /// counted, -1 if the file cannot be opened, and -2 on allocation failure. A short file
        /// stops the loop, leaving the remaining entries at 0.0 and q.TD unchanged.
        /// </summary>
        public static int get_double_fid(String file_name, data_par q, global_par gp)
        {
            FileStream fs;
            int num_bytes = 0;

            try
            {
                fs = new FileStream(file_name, FileMode.Open, FileAccess.Read);

            }
            catch (Exception e)
            {
                Debug.Log("get_double_fid(): " + file_name + " " + e.Message);
                return -1;
            }

            BinaryReader br = new BinaryReader(fs);

            try
            {
                gp.fid = new double[q.TD];
            }
            catch (Exception e)
            {
                fs.Close();
                br.Close();
                Debug.Log("get_double_fid(): cannot allocate space  " + e.Message);
                return -2;
            }
            byte[] bb = new byte[8];
            for (int i = 0; i < q.TD; i++)
            {
                try
                {
                    bb = br.ReadBytes(8);
                    num_bytes += 8;

                    // BitConverter uses the host's byte order, so the file must be in that order.
                    gp.fid[i] = System.BitConverter.ToDouble(bb, 0);
                }
                catch (Exception e)
                {
                    Debug.Log("get_double_fid(): FID size less than TD???  " + e.Message);
                    break;
                }

            }
            fs.Close();
            br.Close();

            return num_bytes;
        }
        //
        // get fid (2D slices)
        //

        public static int get_ser(String file_name, global_par gp, data_par p, data_par q, data_par p_f1, data_par q_f1)
        {
            // Reads a 2D time-domain file of q_f1.TD rows into a new gp.ser of q_f1.TD × q.TD
            // doubles. Each row is stored as 4-byte integers padded to whole 1024-byte blocks, so
            // the read takes buf_size / 4 words per row and keeps the first q.TD. Returns the
            // bytes consumed, or -1 when the file cannot be examined, opened or allocated. A short
            // file stops at the row where it runs out.
            FileStream fs;
            FileInfo fi;

            int file_size;
            int buf_size;
            double size;
            int num_bytes = 0;
            int i, j;
            byte[] bb = new byte[4];
            bool error = false;

            try
            {
                fi = new FileInfo(file_name);
            }
            catch (Exception e)
            {
                Debug.Log("get_ser(): can't get info: " + file_name + " " + e.Message);
                return -1;
            }
            
            try
            {
                // Constructing FileInfo does not check the file, but reading Length does, so a
                // file that does not exist is caught here and returns -1.
                file_size = (int)fi.Length;

            }
            catch (Exception e)
            {
                Debug.Log("get_ser: can't get info: " + file_name + " " + e.Message);
                return -1;
            }

            // Rounds the row length in bytes up to a multiple of 1024. TD 1000 gives 4000 bytes,
            // and 3.906 + 0.49999 rounds to 4, so 4096 bytes or 1024 words, of which the last 24
            // are padding. TD 256 stays at exactly 1024 bytes.
            buf_size = q.TD * 4;
            size = buf_size / 1024.0;
            buf_size = System.Convert.ToInt32(size + 0.49999) * 1024;


            // Buffer for one padded row, reused for every row.
            Int32[] data = new Int32[buf_size / 4]; 

            try
            {
                fs = new FileStream(file_name, FileMode.Open, FileAccess.Read);
            }
            catch (Exception e)
            {
                Debug.Log("get_ser(): can't open: " + file_name + " " + e.Message);
                return -1;
            }
            BinaryReader br = new BinaryReader(fs);
            int buf_num;
            try
            {
                // Allocated before any reading, so gp.ser is replaced even when the read later
                // stops early.
                gp.ser = new double[q_f1.TD, q.TD];

            }
            catch (Exception e)
            {
                fs.Close();
                br.Close();
                Debug.Log("get_ser(): allocation error " + file_name + " " + e.Message);
                return -1;
            }
            num_bytes = 0;
            for (i = 0; i < q_f1.TD; i++)
            {
                // Byte order is handled as in get_fid. A row that runs out of bytes sets error,
                // and the outer loop stops after copying that row.
                for (buf_num = 0; buf_num < buf_size / 4; buf_num++)
                {
                    try
                    {
                        bb = br.ReadBytes(4);

                        num_bytes += 4;

                        if (q.BYTORDA == 1 && !SW_main.BIG_ENDIAN)
                            rev_bytes(bb, 0);
                        else if (q.BYTORDA == 0 && SW_main.BIG_ENDIAN)
                            rev_bytes(bb, 0);
                        data[buf_num] = System.BitConverter.ToInt32(bb, 0);
                    }
                    catch (Exception e)
                    {
                        error = true;
                        Debug.Log("get_ser(): size error " + file_name + " " + e.Message);
                        break;
                    }
                }
                try
                {
                    // Only the first q.TD words of each padded row go into gp.ser, so the padding
                    // is dropped.
                    for (j = 0; j < q.TD; j++)
                        gp.ser[i, j] = data[j];
                }
                catch (Exception e)
                {
                    error = true;
                    Debug.Log("get_ser(): file corrupt?? " + file_name + " " + e.Message);
                    break;
                }
                // An error in either step ends the whole read, and num_bytes then counts the bytes
                // consumed up to the failure.
                if (error)
                    break;
            }
            fs.Close();
            br.Close();
            return num_bytes;
        }

        //
        // get the experiment number from a Bruker path
        //

        public static int get_ex_no(String Path)
        {
            // Builds the trailing number of a folder path that ends in a separator, reading digits
            // from right to left. With '/' as SW_main.sep, "/d/x/12/" loses its last '/', then '2'
            // adds 2 and '1' adds 10 before the next '/' ends the loop, giving 12. A non-digit
            // before the separator, an empty path or a null path returns -1.
            int fact = 1;
            int i;
            int ex_no=0;
            try
            {
                String Path_sub = Path.Remove(Path.Length - 1, 1);

                for (i = Path_sub.Length - 1; i > 0; i--)
                {
                    if (Path_sub[i] == SW_main.sep)
                        break;
                    else
                    {
                        // Each digit character is converted through a one-character string. Its
                        // weight fact grows as 1, 10, 100 from the right.
                        ex_no += (System.Convert.ToInt32(string.Format("{0}",Path_sub[i])) * fact);
                        fact *= 10;
                    }
                }

            }
            catch (Exception e)
            {
                Debug.Log("get_ex_no():  " + Path + " " + e.Message);
                return -1;
            }

            return ex_no;
        }

       
        /// <summary>
        /// Switches q to a sibling folder named after exno by replacing the last component of
        /// q.data_folder. The switch happens only if that folder holds a file named fid; otherwise
        /// it returns false and leaves q untouched. q.data_folder must end with SW_main.sep.
        /// </summary>
        public static bool set_exno(int exno, data_par q, global_par gp)
        {
            int i;
            int ind = 0;

            //
            // chop off last character in path (separator)
            //

            String Path_sub = q.data_folder.Remove(q.data_folder.Length - 1, 1);


            //
            // go to last separator
            //

            i = Path_sub.Length - 1;
            // Finds the last separator of the trimmed path. With '/' as separator, "/d/x/10" stops
            // at index 4.
            for (; i > 0; i--)
                if (Path_sub[i] == SW_main.sep)
                    break;

            // Counts the characters after that separator: 7 − 4 − 1 = 2 for "10", which Remove
            // then cuts, leaving "/d/x/".
            ind = Path_sub.Length - i - 1;

            Path_sub = Path_sub.Remove(Path_sub.Length - ind, ind);

            //
            // form the folder and data paths
            //


            String data_folder = String.Format("{0}{1}{2}", Path_sub, exno,SW_main.sep);
            // With exno 11 the example gives folder "/d/x/11/" and data path "/d/x/11/fid".
            String data_path = String.Format("{0}{1}{2}fid", Path_sub, exno,SW_main.sep);

            //
            // try to open
            //
            FileInfo fi = new FileInfo(data_path);
            // Both fields change together and only after the fid check, so a failed switch keeps q
            // pointing at its old folder.
            if (!fi.Exists)
                return false;

            q.data_path = data_path;
            q.data_folder = data_folder;

            return true;
        }
    }
}
