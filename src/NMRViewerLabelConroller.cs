/*
 * Keeps up to 20 numeric axis labels in step with the visible part of the spectrum, refreshing
 * them on every zoom, data load or view reset. OnUpdateView runs a fixed pipeline: it reads the
 * visible index range, turns its end points into shift values, picks a label step, maps each label
 * value to a local x position, writes positions and text, then shows all labels and hides those
 * sticking out of the panel. The label arrays are parallel, indexed 0 to labelCount-1, and are
 * filled once by InitilizeLabels.
 */
using SpinWorks;
using UnityEngine.UI.Extensions;
using UnityEngine;
using UnityEngine.UI;


using MathNet.Numerics.IntegralTransforms;
using MathNet.Numerics;
using LitJson;

public class NMRViewerLabelConroller : MonoBehaviour {

    public NMRViewerController ViewController;

    public static Transform instance;

    private int minIndexPos;

    private int lastIndexPos;

    private float firstShift;
    private float lastShift;

    private float range;

    public RectTransform LabelTemplate;

    /// <summary>
    /// Panel corners in world space, captured once in Start; index 0 is bottom-left and 2 is
    /// top-right, and they bound which labels stay visible.
    /// </summary>
    Vector3[] world_corners = new Vector3[4];

    int labelCount = 20;

    RectTransform[] labels_rt;
    Text[] labels_text;

    public float[] labels_position;

    public float[] labels_value;

    float width { get { return GetComponent<RectTransform>().rect.width; } }

    void Start() {
        if (ViewController == null) {

            ViewController = FindObjectOfType<NMRViewerController>();
        }
        

        instance = this.transform;

        instance.GetComponent<RectTransform>().GetWorldCorners(world_corners);



        NMRViewerController.DataZoomed += OnUpdateView;

        NMRViewerController.DataLoaded += OnUpdateView;

        NMRViewerController.ResetView += OnUpdateView;

        InitilizeLabels();

    }



    private void UpdateIndexPositions() {

        minIndexPos = ViewController.MinIndexPos;

        lastIndexPos = ViewController.MaxIndexPos;

        // MaxIndexPos can equal DataPoints.Length, as set after a load or reset, which is one past
        // the last point; clamping keeps the lookup below in range.
        if (lastIndexPos == ViewController.DataPoints.Length) {

            lastIndexPos = ViewController.DataPoints.Length - 1;

        }

        // The x values of the first and last visible points are divided by q.SFO1; range is their
        // absolute span and decides the label step.
        firstShift = (float)(ViewController.DataPoints[minIndexPos].x / ViewController.q.SFO1);
        lastShift = (float)(ViewController.DataPoints[lastIndexPos].x / ViewController.q.SFO1);

        range = Mathf.Abs(firstShift - lastShift);

    }



    private void GetLabelPositions() {


        // k and b define value = k * x + b across the panel width. Since k * width = lastShift -
        // firstShift, b works out to firstShift, so x = 0 maps to firstShift and x = width to
        // lastShift. Example: shifts 10 and 0 over width 1000 give k = -0.01 and b = 10.
        float k = (firstShift - lastShift) / -width;

        float b = ((firstShift + lastShift) - k * width) / 2f;

        // The checks run in order and the last match wins, e.g. range 10 passes the >= 8 check but
        // not >= 21, giving step 2.
        float label_stride_value = 1f;

        if(range >= 0f) {
            label_stride_value = 0.01f;
        }

        if (range > .1f) {
            label_stride_value = 0.1f;
        }

        if (range > 1f) {
            label_stride_value = 0.5f;
        }

        if (range > 4f) {
            label_stride_value = 0.25f;
        }

        if (range >= 5f) {
            label_stride_value = 1f;
        }

        if (range >= 8f) {
            label_stride_value = 2f;
        }

        if(range >= 21f) {
            label_stride_value = 10f;
        }

        if (range >= 140f) {
            label_stride_value = 20f;
        }

        // Starts from firstShift truncated toward zero to a multiple of the step, e.g. 9.7 with
        // step 2 gives 8; labels then run 8, 6, 4 and so on downward, and those past the panel are
        // hidden later.
        float current_label_value = ((int)(firstShift / label_stride_value)) * label_stride_value;

        for (int i = 0; i < labelCount; i++) {

            float label_value = current_label_value - (label_stride_value * i);

            // Rounding to three decimals only affects the text; the position inverts the mapping
            // with the unrounded value, so with k = -0.01 and b = 10 the value 8 lands at x = 200.
            labels_value[i] = Mathf.Round(label_value * 1000f) / 1000f;

            labels_position[i] = (label_value - b) / k;

        }

    }



    private void SetLabelPositions() {

        for (int i = 0; i < labelCount; i++) {

            labels_rt[i].localPosition = new Vector2(labels_position[i], 0);

        }

    }

    private void SetLabelText() {
        for (int i = 0; i < labelCount; i++) {
            labels_text[i].text = labels_value[i].ToString("G");
        }
    }





    private void HideAllLabels() {

        foreach(RectTransform label in labels_rt) {

            label.gameObject.SetActive(false);

        }

    }

    private void ShowAllLabels() {
        foreach (RectTransform label in labels_rt) {

            label.gameObject.SetActive(true);

        }
    }

    private void HidePartiallyVisibleLables() {

        foreach (RectTransform label in labels_rt) {

            Vector3[] label_world_corners = new Vector3[4];

            label.GetWorldCorners(label_world_corners);

            // A label is hidden when its left edge lies left of the panel's left edge or its right
            // edge lies right of the panel's right edge.
            if(label_world_corners[0].x < world_corners[0].x || label_world_corners[2].x > world_corners[2].x) {

                label.gameObject.SetActive(false);
            }
        }
    }




    private void InitilizeLabels() {

        labels_rt = new RectTransform[labelCount];
        labels_text = new Text[labelCount];

        labels_position = new float[labelCount];
        labels_value = new float[labelCount];

        // The template itself serves as label 0; it is deactivated before cloning, so the 19
        // copies also start inactive until ShowAllLabels runs.
        labels_rt[0] = LabelTemplate.GetComponent<RectTransform>();
        labels_text[0] = LabelTemplate.GetComponent<Text>();

        LabelTemplate.gameObject.SetActive(false);

        for (int i = 1; i < labelCount; i++) {

            RectTransform new_label = Instantiate(LabelTemplate, instance);

            new_label.localScale = Vector3.one;

            labels_rt[i] = new_label;

            labels_text[i] = new_label.GetComponent<Text>();
        }
    
    }




    void OnDestroy() {
        // The events are static, so without these removals they would keep calling this component
        // after it is destroyed.
        NMRViewerController.DataZoomed -= OnUpdateView;
        NMRViewerController.DataLoaded -= OnUpdateView;
        NMRViewerController.ResetView -= OnUpdateView;
    }

    /// <summary>
    /// Order matters: indices are read before positions are computed, positions are set before the
    /// visibility check reads label corners, and all labels are shown first so one hidden at an
    /// earlier zoom can reappear.
    /// </summary>
    public void OnUpdateView() {

        

        UpdateIndexPositions();

        GetLabelPositions();

        SetLabelPositions();

        SetLabelText();

        ShowAllLabels();

        HidePartiallyVisibleLables();

        

    }
}
