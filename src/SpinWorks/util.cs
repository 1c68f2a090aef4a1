using System;
using UnityEngine;

namespace SpinWorks
{
    /// <summary>
    /// Static helpers for logging and for the data arrays held in global_par. All messages go to
    /// the Unity console.
    /// </summary>
    static class util
    {
        /// <summary>
        /// Shows a message and logs it.
        /// </summary>
        public static void show_and_log(String message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// Shows a message and logs it, with details such as an exception message after it.
        /// </summary>
        public static void show_and_log(String message, String details)
        {
            Debug.Log(message + " " + details);
        }

        /// <summary>
        /// Logs a message without showing it.
        /// </summary>
        public static void log_error(String message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// Logs a message without showing it. The folder (the scratch folder) is added to the
        /// message; nothing is written to disk.
        /// </summary>
        public static void log_error(String message, String folder)
        {
            if (String.IsNullOrEmpty(folder))
                Debug.Log(message);
            else
                Debug.Log(message + " " + folder);
        }

        /// <summary>
        /// Allocates the processed 1D arrays, real and imaginary, with q.SI points each.
        /// </summary>
        public static void alloc_proc(global_par gp, data_par p, data_par q)
        {
            gp.data_array = new double[q.SI];
            gp.i_data_array = new double[q.SI];
        }

        /// <summary>
        /// Releases the processed 1D arrays.
        /// </summary>
        public static void free_proc(global_par gp)
        {
            gp.data_array = null;
            gp.i_data_array = null;
        }

        /// <summary>
        /// Releases the raw FID array.
        /// </summary>
        public static void free_fid(global_par gp)
        {
            gp.fid = null;
        }
    }
}
