using System;

namespace SpinWorks
{
    // global parameter object
    public class global_par
    {
        /// <summary>
        /// constructor, define defaults
        /// </summary>
        public global_par()
        {
            log_on = false;
            auto_load = false;
            expt_read = false;
            // The folders are used in log messages and copied to SW_main.base_folder, so they
            // start empty rather than null.
            scratch_folder = string.Empty;
            base_folder = string.Empty;
            // save_proc_1D calls Replace on the title without a null check. A single space is the
            // same fallback save_proc_2D uses.
            plot_title = " ";
        }

        //logging and loading
        public bool log_on;               //Log details of file reads and writes
        public bool auto_load;            //Loading without user interaction, missing files are not shown
        public bool expt_read;            //Set once get_par has read a parameter file
        public string scratch_folder;     //Folder for log messages
        public string base_folder;        //Base folder, copied to SW_main.base_folder

        //display range, in Hz
        public double freq1;              //Left edge of the display
        public double freq2;              //Right edge of the display
        public double freq1_indirect;     //Left edge in F1 (2D)
        public double freq2_indirect;     //Right edge in F1 (2D)
        public int display_mode;          //1D = 0, 2D = 1
        public int dysize;                //Height of the display

        //scaling
        public double expt_scale;         //Vertical scale of the spectrum
        public double integ_scale;        //Integral scale
        public double integ_cal;          //Integral calibration
        public double data_max;           //Maximum of the 1D data
        public double data_max_2D;        //Maximum of the 2D data
        public double raw_max;            //Maximum of the raw data

        //regions of interest, in Hz (f2 = direct, f1 = indirect)
        public double roi_1_f2_left;
        public double roi_1_f2_right;
        public double roi_1_f1_left;
        public double roi_1_f1_right;
        public double roi_2_f2_left;
        public double roi_2_f2_right;
        public double roi_2_f1_left;
        public double roi_2_f1_right;
        public double roi_3_f2_left;
        public double roi_3_f2_right;
        public double roi_3_f1_left;
        public double roi_3_f1_right;

        //plot settings
        public string plot_title;
        public bool plot_title_flag;
        /// <summary>
        /// The sizes, font heights and pen thickness start at 0 and every plot flag at false, since
        /// only the fields set above get other values.
        /// </summary>
        public double plot_xsize;
        public double plot_ysize;
        public bool plot_axis;
        public bool plot_frame;
        public bool plot_integrals;
        public bool plot_parameters;
        public bool plot_peak_labels;
        public bool plot_simulated;
        public bool plot_spectrum;
        public bool plot_grid;
        public bool parameters_right;
        public float axis_font_height;
        public float peak_font_height;
        public float integ_font_height;
        public float title_font_height;
        public float par_font_height;
        public float spect_pen_thickness;

        //2D trace files
        public string f2_trace_path;
        /// <summary>
        /// Both paths start null, unlike the folders, which start empty.
        /// </summary>
        public string f1_trace_path;

        //data arrays
        public double[] fid;              //Raw 1D data, q.TD points
        /// <summary>
        /// All data arrays are null until data is read. Their sizes come from q and q_f1, which are
        /// set per experiment.
        /// </summary>
        public double[,] ser;             //Raw 2D data, [q_f1.TD, q.TD]
        public double[] data_array;       //Processed 1D data, real part, q.SI points
        public double[] i_data_array;     //Processed 1D data, imaginary part, q.SI points
        public float[,] rows_real;        //Processed 2D data, rr quadrant, [q_f1.SI, q.SI]
        public float[,] rows_imag;        //ri quadrant
        public float[,] irows_real;       //ir quadrant
        public float[,] irows_imag;       //ii quadrant
    }
}
