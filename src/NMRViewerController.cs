using System;
using System.Collections;
using System.Collections.Generic;
using ChemicalCalculations;
using SpinWorks;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads processed spectrometer data from the folder that contains the selected fid file, prepares
/// it, and raises events for the other views.
/// </summary>
public class NMRViewerController : MonoBehaviour
{
	#region Variables
	SW_main main_spectrum = new SW_main();
	public data_par p, q;
	global_par gp;
	private char sep = SW_main.sep;
	string file_path;

	[Header("Data points")]
	public Vector2 [] DataPoints;
	public Vector2 [] OrignalDataPoints;
	public bool DataWasLoaded;

	[Header("Tiles")]
	RectTransform SpectrumWindow;
	public RectTransform Spectrum, SpectrumTwo;
	public NMRWindowTile SpectrumTile;

	[Header ("Desired spectrum dimensions")]
	public int DesiredSpectrumWidth = 32768;
	public int DesiredSpectrumHeight = 1;
	public int NumberOfScreenDataPoints = 4096;

	[Header ("Axis Labels")]
	public Transform HorizontalAxis;
	public Transform LabelPrefab;
	public RectTransform LabelHolder;
	public int LabelCount = 200;
	public List <RectTransform> Labels = new List<RectTransform>();
	public Vector2 [] childPositions;
	public float oldLabelsWidth;
	public HashSet <double> shifts = new HashSet<double>();
	private int labelCount;
	public double FirstPPM, LastPPM;
	[Header("CurrentView")]
	public int MinIndexPos, MaxIndexPos;

	[Header("File browser")]
	public Canvas canvas;
	string file_folder = @"C:\Users\sampleuser\Documents\ChemAid\Periodic Table\Periodic Table\Assets\Resources\NMRViewer\BrukerNMRSample\10";
	private char separator = System.IO.Path.DirectorySeparatorChar;

	[Header("Parameters")]
	bool parametersLoaded;
	public Text DisplayedParameters;

	[Header("Miscellaneous")]
	float old_width;
	bool update;
	private bool IsZooming;

	public bool spectrum_loaded = false;

	/// <summary>
	/// The most recently started instance; this is set in Start.
	/// </summary>
	public static NMRViewerController instance;

	#region Events
	//Events
	public delegate void EventHandler ();
	public static event EventHandler DataLoaded;
	public static event EventHandler DataZoomed;
	public static event EventHandler ResetView;
	#endregion


	string player_prefs_string = "ChemAid/NMRViewerLastPath";
	[Header("Save path")]
	string saved_path;
	#endregion

	#region Main Unity Button Events
	// Use this for initialization
	void Start ()
	{
		instance = this;

		// A zero set in the Inspector would make ReduceWidth produce nothing, so it falls back to
		// the default.
		DesiredSpectrumWidth = DesiredSpectrumWidth == 0 ? 32768 : DesiredSpectrumWidth;

		SpectrumWindow = GetComponent<RectTransform> ();
		old_width = SpectrumWindow.rect.width / 2f;
	}
	#endregion

	#region Opening data
	/// <summary>
	/// Minimal info aboutn X axis which will be provided alongside Y
	/// </summary>
	/// <returns></returns>
	private bool OpenParameters(){
		p = main_spectrum.p;
		q = main_spectrum.q;

		gp = new global_par ();
		gp.log_on = false;

		try {
			// The parameter files are read in order acqus, procs, parm.txt, each into the same p
			// and q; a later file can overwrite values set by an earlier one.
			q.par_path = System.IO.Path.Combine (file_folder, "acqus");
			if (!file_util.get_par (q.par_path, p, q, gp)) {
				ModalWindowInitializer.ShowMessage ("Not able to open acqus file. Make sure that that right fid file was selected.", null, 5f);
				return false;
			}
		} 
		catch (System.Exception e) {
			ModalWindowInitializer.ShowMessage ("Not able to open acqus file.\n" + e.Message, null, null);
			return false;
		}

		//Actual data (processed)
		try {

			q.par_path = System.IO.Path.Combine (file_folder, string.Format ("pdata{0}1{0}procs", separator)); 
			if (!file_util.get_par (q.par_path, p, q, gp)) {
				ModalWindowInitializer.ShowMessage ("Not able to open procs file. Make sure that that right fid file was selected.", null, 5f);
				return false;
			}
		} 
		catch (Exception e) {
			ModalWindowInitializer.ShowMessage ("Not able to open procs file.\n" + e.Message, null, 5f);
			return false;
		}

		//Most important denominator and such.

		try {

			q.par_path = System.IO.Path.Combine (file_folder, string.Format ("pdata{0}1{0}parm.txt", separator)); 
			if (!file_util.get_parm (q.par_path, p, q, gp)) {
				ModalWindowInitializer.ShowMessage ("Not able to open parm.txt file. Make sure that that right fid file was selected.", null, 5f);
				return false;
			}
		} 
		catch (Exception e) {
			ModalWindowInitializer.ShowMessage ("Not able to open parm.txt file.\n" + e.Message, null, 5f);
			return false;
		}

		// Hz per point = spectral width in ppm × MHz / SI. For example, 20 ppm × 400 MHz / 32768 ≈
		// 0.244 Hz.
		q.hzperpt = q.SW * q.SFO1 / q.SI;
		// The left edge of the spectrum, in Hz in the lab frame: the carrier offset plus half the
		// spectral width.
		q.offset = (q.SFO1 - p.SF) * 1E6 + (q.SW * q.SFO1) / 2;//shift for lab frame
		gp.freq1 = q.offset;
		// The right edge of the spectrum is the full width below freq1.
		gp.freq2 = q.offset - q.SFO1 * q.SW;

		parametersLoaded = true;

		return true;
	}

	private void DisplayParameters ()
	{
		if (!parametersLoaded) return;

		DisplayedParameters.text = string.Format("Title: {0}\nSolvent: {1}\nFrequency: {2} MHz\nNucleus: {3}\nAq. date: {4}", q.Name, q.Solvent, q.SFO1.ToString("F2"), q.NUC1.Replace("<", string.Empty).Replace(">", string.Empty), q.Date);
	}

	/// <summary>
	/// Opens the processed spectrum data.
	/// </summary>
	/// <returns></returns>
	private bool OpenSpectrum(){
		try {
			// The 1r file is read as raw 32-bit integers; the file path depends on file_folder
			// being set by the picker.
			OrignalDataPoints = OpenProcessedData (System.IO.Path.Combine (file_folder, string.Format ("pdata{0}1{0}1r", separator))).ToVector2();
			// DataPoints shares the same array as OrignalDataPoints, so UpdateFrequency also
			// changes the original points.
			DataPoints = OrignalDataPoints;
			spectrum_loaded = true;
		} catch (System.Exception e) {
			ModalWindowInitializer.ShowMessage ("Not able to open 1r file.\n" + e.Message, null, 5f);
			spectrum_loaded = false;
			return false;
		}

		return true;
	}

	private void UpdateFrequency ()
	{
		int len = DataPoints.Length;
		for (int i = 0; i < len; i++) {
			// The x axis runs from high to low frequency, so the index grows as the shift falls.
			DataPoints[i].x = (float)(q.offset - i * q.hzperpt);
		}
	}

	/// <summary>
	/// Reduces number of points to DesiredSpectrumWidth
	/// </summary>
	private void ReduceNumberOfDataPoints ()
	{
		DataPoints = DataPoints.ReduceWidth (DesiredSpectrumWidth);
	}

	private void NormalizeIntensity ()
	{
		DataPoints = DataPoints.NormalizeY();
	}
	#endregion

	#region Data Visualization
	/// <summary>
	/// Creates a labels.
	/// </summary>
	private void DisplayLabels ()
	{
		float width = LabelHolder.GetComponent<RectTransform> ().rect.width;
		oldLabelsWidth = width;

		UpdateLabelsPosition ();

		int lead = 3;
		double multi = Math.Pow (10, lead);

		//Returns user chosen width between two values derived from tests.
		double scale = Math.Round ((-2.48278601694915E-05) * width + 1.0635593220339, lead);

		//Hard coded distances
		if (scale < 0.5)
			scale = 0.25;
		else if (scale < 1)
			scale = 0.5;
		else if (scale < 2)
			scale = 1;
		else if (scale < 10)
			scale = 2;
		else if (scale < 20)
			scale = 10;
		else
			scale = 20;

		FirstPPM = Math.Round(gp.freq1 / q.SFO1, lead);
		LastPPM = Math.Round(gp.freq2 / q.SFO1, lead);
		//Range of PPM visible
		double range = LastPPM - FirstPPM;

		//For forward calc.
		float half = width / 2;

		//For backward calc. Widht of canvas from start to one last ppm. (If width is 600 PPMs then PointerWidth is 600/500 etc.)
		double PointerWidth = width / range;

		shifts.Clear ();

		// Destroy all existing labels
		foreach (var label in Labels)
		{
			Destroy (label.gameObject);
		}
		// And clear the list
		Labels.Clear();

		//First, identify which PPMs are going to be written.
		foreach (Vector2 point in DataPoints) {
			// Shifts rounded to 3 decimals are collected in a set so each label value appears only
			// once.
			double rounded_sp = Math.Round (point.x / q.SFO1, lead);
			shifts.Add (rounded_sp);
		}

		//Secondly, load specific objects.
		foreach (double shift in shifts) {
			//First check whether we want to show it or not.
			if (shift % scale == 0) {
				float distance_pointer = (float)((shift - FirstPPM) * PointerWidth);
				RectTransform rt = Instantiate (LabelPrefab, LabelHolder) as RectTransform;
				rt.localScale = Vector3.one;
				rt.anchoredPosition = new Vector2 (distance_pointer - half, 0);
				rt.GetComponentInChildren<Text> ().text = shift.ToString ();
				Labels.Add (rt);
			}
		}

		labelCount = Labels.Count;
		childPositions = new Vector2[labelCount];
		for (int i = 0; i < labelCount; i++)
		{
			childPositions[i] = Labels[i].anchoredPosition;
		}
	}

	/// <summary>
	/// Dynamically updates positions of labels base don spectrum's position. Used when zooming and moving the spectrum.
	/// </summary>
	void UpdateLabelsPosition()
	{
		LabelHolder.sizeDelta = new Vector2 (Spectrum.sizeDelta.x, LabelHolder.sizeDelta.y);
		LabelHolder.SetPivot (Spectrum.pivot);
		LabelHolder.anchoredPosition = Spectrum.anchoredPosition;

		// Stretch label positions by the same factor the spectrum width changed, so labels track a
		// zoom.
		float scale = LabelHolder.sizeDelta.x / oldLabelsWidth;

		foreach (RectTransform rt in Labels) {
			rt.anchoredPosition = new Vector2 (rt.anchoredPosition.x * scale, rt.anchoredPosition.y);
		}

		oldLabelsWidth = LabelHolder.sizeDelta.x;
	}

	/// <summary>
	/// Updates the position of axis label holder.
	/// </summary>
	public void UpdateLabelHolderPosition(){
		LabelHolder.sizeDelta = new Vector2 (Spectrum.sizeDelta.x, LabelHolder.sizeDelta.y);
		LabelHolder.SetPivot (Spectrum.pivot);
		LabelHolder.anchoredPosition = Spectrum.anchoredPosition;
	}

	/// <summary>
	/// Displays and readjusts the data points which are visibile to the user on screen.
	/// </summary>
	/// <param name="first">First index from DataPoints</param>
	/// <param name="last">Last index</param>
	public void DisplayDataPoints(int first = 0, int last = -1){
		// last is exclusive; -1 means the whole array.
		if (last == -1) last = DataPoints.Length;
		this.MinIndexPos = first;
		this.MaxIndexPos = last;

		if (MaxIndexPos - MinIndexPos == DataPoints.Length) {
			SpectrumTile.DataPoints = DataPoints;
		}
		else{
			SpectrumTile.DataPoints = DataPoints.Slice (first, last);
		}

		OnDataLoaded ();
		DataWasLoaded = true;
	}
	#endregion

	#region After pressing 'Load file' button
	public void LoadFile(){
		saved_path = PlayerPrefs.GetString(player_prefs_string, null);
		StartCoroutine (Open1r ());
	}
	IEnumerator Open1r(){
		#region Unity
		var fb = new AndroidFileBrowserOpener(this, canvas, AndroidFileBrowser.ConditionalNaming.File, "fid", saved_path);
		yield return fb.coroutine;
		var path = AndroidFileBrowserOpener.ReturnPath;
		// A browser closed without a pick returns no path, and the load ends there.
		if (string.IsNullOrEmpty(path)) yield break;
		file_folder = System.IO.Directory.GetParent(path).FullName;
		if (file_folder == string.Empty) file_folder = null;
		#endregion

		// Parameters must load before the spectrum, because UpdateFrequency needs q.offset and
		// q.hzperpt.
		if (!OpenParameters())
			yield break;

		if (!OpenSpectrum ())
			yield break;

		DisplayParameters ();
		UpdateFrequency ();
		// Frequencies are set before reducing the width, so the reduced points keep real x values.
		ReduceNumberOfDataPoints ();
		NormalizeIntensity ();
		DisplayDataPoints ();
		// The folder is saved only after a full successful load.
		PlayerPrefs.SetString (player_prefs_string, file_folder);
	}

	public double [] OpenProcessedData(string real_file){
		using (var stream = new System.IO.FileStream(real_file, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
			System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
			// Any trailing bytes short of 4 are ignored.
			int size = (int)stream.Length / sizeof(int);
			double[] output = new double[size];

			for (int i = 0; i < output.Length; i++)
			{
				output[i] = reader.ReadInt32();
			}

			return output;
		}
	}
	/// <summary>
	/// Trigger the events when data is loaded.
	/// </summary>
	protected internal void OnDataLoaded()
	{
		if (DataLoaded != null)
			DataLoaded ();
	}

	protected internal void OnDataZoomed()
	{
		if (DataZoomed != null)
			DataZoomed ();
	}

	/// <summary>
	/// Sends the event
	/// </summary>
	protected internal void OnResetView ()
	{
		if (ResetView != null)
			ResetView ();
	}
	#endregion
}
