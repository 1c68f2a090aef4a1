using MathNet.Numerics.IntegralTransforms;
using MathNet.Numerics;
using System;
using System.IO;
using LitJson;

namespace SpinWorks
{
    public class SW_main
    {

        public enum data_types : int { BRUKER = 0, VNMR, JEOL, TECMAG, JCAMP_DX, SIMPSON, NMRPIPE, CDFF, MAGRITEK };
        public enum FnMODEs : int { UNDEFINED = 0, QF, SEQUENTIAL, TPPI, STATES, STATES_TPPI, ECHO_ANTIECHO };
        public enum phasing : int { NONE = 0, CONSTANTS, MAGNITUDE, POWER, AUTO };
        public enum BL_modes : int { POLY = 0, SPLINE, WHITTAKER };

        public enum byte_orders : int { LITTLE = 0, BIG };
        public enum direction : int { INDIRECT = 1, DIRECT };
        public enum level_spacing : int { LINEAR = 0, LOG };

        /// <summary>
        /// Global parameters
        /// </summary>
        public static global_par gp;

        /// <summary>
        /// Primary data parameters
        /// </summary>
        public data_par p;

        /// <summary>
        /// Secondary data parameters
        /// </summary>
        public data_par q;

        /// <summary>
        /// 2D, F2 'primary' data parameters
        /// </summary>
        public data_par p_f2;

        /// <summary>
        /// 2D, F2 'secondary' data parameters
        /// </summary>
        public data_par q_f2;

        /// <summary>
        /// 2D, F1 'primary' data parameters
        /// </summary>
        public data_par p_f1;

        /// <summary>
        /// 2D, F1 'secondary' data parameters
        /// </summary>
        public data_par q_f1;

        public int active_ws;

        public SW_main()
        {
            gp = new global_par();
            p = new data_par();
            q = new data_par();
            p_f2 = new data_par();
            q_f2 = new data_par();
            p_f1 = new data_par();
            q_f1 = new data_par();

            // Uses "." as the decimal separator so parsing numbers does not depend on the system
            // culture.
            num_format = new System.Globalization.NumberFormatInfo();
            num_format.NumberDecimalSeparator = ".";

            // gp is static and is replaced by every new SW_main, so base_folder follows the most
            // recently built instance.
            base_folder = gp.base_folder;

        }



        /// <summary>
        /// Local option overrides
        /// </summary>
        public static bool BIG_ENDIAN = !System.BitConverter.IsLittleEndian;
        public static bool auto_data_format = true;
        public static char sep = Path.DirectorySeparatorChar;
        public static bool use_exdialog = true;
        public static bool use_ext_proc = false;

        public static double spect_scale;
        public static EventHandler scaled;

        public static string command_line;

        public static System.Globalization.NumberFormatInfo num_format;

        public static string base_folder;

        public static long start;

        public enum modes : int { MODE_1D = 0, MODE_2D, MODE_3D, MODE_FID };

        public enum modes_3D : int { XZ = 0, XY, YZ };

        public enum trace_modes : int { ROWS = 0, COLUMNS, LABEL };

        public enum shapes : int { LOREN = 0, Gauss };
        public enum det_modes_IND : int { QF = 0, SEQUENTIAL, TPPI, STATES, STATES_TPPI, ECHO_ANTIECHO };

        public enum det_modes : int { SIM = 0, SEQ, DSP, CUSTOM_DSP };

        public enum LP_modes : int
        {
            LP_OFF = 0,
            FORWARD_COMPLEX = 1,
            FORWARD_REAL,
            BACK_COMPLEX,
            BACK_REAL,
            ZHU_BAX
        };

        public enum corr : int { COSY = 1, TOCSY, NOESY,  HMBC, HSQC };

        
        public enum units : int { HZ = 0, PPM, SEC, KHZ
        };
        public enum display_modes : int { IMAGE = 0, CONTOUR };
        /// <summary>
        /// Window function definitions
        /// </summary>
        public enum windows : int { NONE = 0, EM, GM, SINE, QSINE, TRAF, TRAFS, GAUSSIAN };

        /// <summary>
        /// Set max dimensionality
        /// </summary>
        public const int MAX_TRACES = 1024;
        public const int MAX_INTEGRALS = 1024;
        public const int MAX_BOXES = 32;
        public const int MAX_LEVELS = 16;

        /// <summary>
        /// Upper bound on active_ws.
        /// </summary>
        public const int MAX_WS = 7;
    }

    // data parameter object
    public class data_par : ICloneable
    {
        /// <summary>
        /// constructor, define defaults
        /// </summary>
        public data_par()
        {
            SF = 499.9975;
            SFO1 = 500.0000;
            SI = 16384;
            TD = 1024;
            td_eff = 1024;
            SW = 10;
            SW_Hz = 5000;
            // The dwell time comes out in seconds: 1 / (500 MHz * 10 ppm) = 1/5000 Hz = 0.0002 s.
            // This is consistent with SW_Hz = 5000.
            dwell = 1 / (SFO1 * SW);
            PH_mod = (int)SW_main.phasing.NONE;
            WDW = (int)SW_main.windows.EM;
            mq_spin = 1.5;
            mq_quantum = 3;
            mq_shear_angle = 0.0;
            // With the defaults, 5000 Hz / 16384 points gives about 0.305 Hz per point. This is
            // the spectral width divided by the point count, not 1/dwell.
            hzperpt = SW_Hz / SI;
            offset = 5000.0;
            data_mode = 0;
            domain_type = (int)SW_main.modes.MODE_1D;
            varian_array = 0;
            nblocks = 0;
            fcor = 0.5;
            fid_bias = false;
            lp = (int)SW_main.LP_modes.LP_OFF;
            lp_coef = 8;
            lp_cutoff = 0.01;
            lp_pred = 0;
            lp_input = 64;
            lp_polish = false;
            left_shift = 0;
            cls = 0;
            filter_points = 19;
            baseline_filter = (int)SW_main.BL_modes.WHITTAKER;
            baseline_thresh = 1.5;
            baseline_lambda = 10000000.0;

            DSPFVS = 0;
            GRPDLY = 0;
            DECIM = 0;
            MC2 = 0;
            FnMODE = (int)SW_main.FnMODEs.UNDEFINED;
            AQORDER = 0; // 0 for STATES-TPPI/TPPI
                         // 1 for States/Echo-Antiecho
            DTYPA = 0;
            REVERSE = false;
            field_converted = false;
            simpson_referenced = false;
            data_path = string.Empty;
            data_folder = string.Empty;
            par_path = string.Empty;
            pulse_sequence = "undefined";
            NUC1 = "undefined";
            INSTRUM = "undefined";
            Solvent = "undefined";
            Name = "undefined";
            Date = "undefined";
        }




        /// <summary>
        /// Clone this object
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // A shallow copy: the fields are value types or immutable strings, so the clone does
            // not share any mutable state.
            return this.MemberwiseClone();
        }
                    
        /// <summary>
        /// Reset the parameters to 'new' status
        /// </summary>
        public void new_ws()
        {
            SF = 499.9975;
            SFO1 = 500.0000;
            SI = 16384;
            SW = 10.0;
            dwell = 1 / (SFO1 * SW);
            // Uses a literal 5000 Hz instead of SW_Hz, so it matches SW * SFO1 only when SFO1 is
            // 500 and SW is 10.
            hzperpt = 5000.0 / SI;
            offset = 5000.0;
            data_path = string.Empty;
            data_folder = string.Empty;
            simpson_referenced = false;
            pulse_sequence = "undefined";
            NUC1 = "undefined";
            INSTRUM = "undefined";
        }


        // default NMR parameters
        public int AQ_mod;        //aquisition mode
        public int AQORDER;       //indirect dimension acquisition order
        public int BYTORDA;       //byte order of digitizer
        public int BYTORDP;       //byte order of processor
        public int DTYPA;         //byte order

        public int DECIM;         //Digital spectral density
        public int DIGMOD;        //Digitisation mode 0=standard, 1=DSP/Decim, 2=DSP/Group Delay
        public int DSPFIRM;       //DSP firmware version
        public int DSPFVS;
        public double GRPDLY;     //Group delay of digital spectral filtering
        public double GB;         //Gaussian broadening,
        public double LB;         //Lorentzian broadening
        public int MC2;           //Indirect acquisition mode (QF, QSEQ, TPPI)
        public int FnMODE;        //Indirect acquisition mode (QF, QSEQ, TPPI, PFG?)
        public int NS;            //Number of scans
        public double OFFSET;     //Spectral offset in Hz
        public double PHC0;       //Zero order phase
        public double PHC1;       //First order phase
        public int PH_mod;
        public bool REVERSE;
        public int SI;            //Size- number of data points in transformed spectrum
        public double SF;         //Transmitter frequency
        public double SFO1;       //Spectrometer frequency
        public double SFO2;
        public double SFO3;
        public int SSB;           //SSB parameter for processing
        public double SW;         //Sweepwidth in PPM
        public double SW_Hz;      //Spectral width in Hz
        public int TD;            //size, number of data points
        public int td_eff;        //shortened vector size for states proc&display
        public int WDW;           //Window mode for FT

        //Multiple Quantum processing details
        public double mq_spin;
        public int mq_quantum;
        public double mq_shear_angle; 
        
        //SpinWorks specific
        public int data_type;     //Data type
        public int data_mode;     //Data Type: Time Domain = 0, Frequency Domain = 1
        public int domain_type;    //Domain type: 1D = 0, 2D = 1, 3D =2, FID = 3
        public int aq_mode;       //Aquisition mode
        public int varian_array;  //Treat as planar array? 0 = no, 1 = in F2, 2 = in F1
        public int nblocks;       //Neweasy blocking
        public double offset;     //Spectral Freq offset parameter
        public double hzperpt;    //Hz per point (1/dwell)
        public double dwell;      //Recorded sampling interval
        public double ssb;        //SSB used when FT

        //FID processing parameters
        public double fcor;
        public bool fid_bias;
        public int left_shift;
        public int cls;

        //linear prediction
        public int lp;            //LP mode, off, FWD, REV, ZHU-BAX, etc
        public int lp_coef;       //Number of model coefs
        public int lp_pred;       //Number of points to predict
        public int lp_input;      //Number of input points used in prediction
        public double lp_cutoff;  //cutoff intensity magnitude, as fraction of Max
        public bool lp_polish;    //Polish LP model using llopt/global optimisation

        //filtering, to remove ringdown/baseline effects
        public int filter_type;   //Filtering type, filter, baseline or both
        public int filter_points; //Number of points to use (odd)
        //spline 
        public int baseline_filter; //Filtering algorithm - spline vs whittaker
        public double baseline_thresh;
        public double baseline_lambda;


        /// <summary>
        /// Experiment No (Bruker specific)
        /// </summary>
        public int ex_no;
        /// <summary>
        /// Processing No (Bruker specific)
        /// </summary>
        public int pro_no;
        /// <summary>
        /// DEBUG
        /// </summary>
        public bool field_converted;

        public bool simpson_referenced;

        // data path (full path to data folder BUT no trailing separator) and PAR file path
        public string data_path;
        public string data_folder;
        public string par_path;
        public string titlepath;
        public string pulse_sequence;
        public string NUC1;
        public string INSTRUM;
        public string Solvent;
        public string Name;
        public string Date;
        public int jcamp_dx_comp;

    }
}
