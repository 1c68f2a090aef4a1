/*
 * Shows a distribution as a horizontal row of bars plus a text report sorted by abundance.
 * GenerateGraph in the controller instantiates this window and then calls Display, which clears
 * old bars, shrinks numbers in the caption, builds the bars and writes the report; Close destroys
 * the window. Instance is set in OnEnable, so it points at the most recently enabled window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ExtensionMethods;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Deletes itself
/// </summary>
public class IsotopicDistributionGraphController : MonoBehaviour
{
    public static IsotopicDistributionGraphController Instance;

    [Header("Caption")]
    public Text Caption;

    [Header("Graph")]
    public Transform ResultsHolder;

    public Transform Peak;

    public Scrollbar Scrollbar;

    public ScrollRect ScrollRect;

    [Header("Report")]
    public Text ReportText;

    [Header("Accuracy")]
    public float GraphCutOff = 0.01f;

    public int GraphSignificantDigits = 2;

    public int ReportSignificantDigits = 4;

    public float PeakWidth = 10;

    List<KeyValuePair<double, double>> val = new List<KeyValuePair<double, double>>();

    public void OnEnable()
    {
        Instance = GetComponent<IsotopicDistributionGraphController>();
    }

    public void Display(List<KeyValuePair<double, double>> values)
    {
        CleanOldResult();

        Caption.text = Caption.ReduceNumbersSize(2);

        DisplayGraph(values);

        DisplayReport(values);
    }

    private void CleanOldResult()
    {
        // Destroy is deferred to the end of the frame, so children stay in place and indexing up
        // to the cached count reaches each one.
        for (int i = 0, childCount = ResultsHolder.childCount; i < childCount; i++)
        {
            Destroy(ResultsHolder.GetChild(i).gameObject);
        }

        ReportText.text = string.Empty;
    }

    private void DisplayGraph(List<KeyValuePair<double, double>> values)
    {
        int valuesCount = values.Count;

        float minX = Mathf.Infinity;

        float maxX = -Mathf.Infinity;

        KeyValuePair<double, double> maxY = default(KeyValuePair<double, double>);

        float maxValueY = Mathf.NegativeInfinity;

        // This first pass finds the smallest mass, which anchors the bar positions.
        for (int i = 0; i < valuesCount; i++)
        {
            KeyValuePair<double, double> keyValue = values[i];

            float x = (float)keyValue.Key;
            float y = (float)keyValue.Value;

            if (maxValueY < y)
            {
                maxValueY = y;
                maxY = keyValue;
            }

            if (minX > x) minX = x;

            if (maxX < x) maxX = x;
        }

        float p = (maxX + minX) / 2f;

        var ResultHolderRectTransform = ResultsHolder.GetComponent<RectTransform>();

        float parentSizeDeltaX = ResultHolderRectTransform.parent.GetComponent<RectTransform>().rect.width;

        float width = ResultHolderRectTransform.rect.width;

        float height = ResultHolderRectTransform.rect.height;

        float start = width / 2;

        float maxPositionX = 0;

        float mostAbundantPositionX = 0;

        int index = 0;

        foreach (var elem in values)
        {
            var key = elem.Key;
            var value = elem.Value;

            // Bars below GraphCutOff are skipped and do not advance index, so they leave no gap.
            if (value < GraphCutOff) continue;

            float x = (float)Math.Round(key, 3);

            // Each bar sits 50 units after the previous one plus its mass offset from the lightest
            // peak; masses 100 and 101 give positions 50 and 101.
            float peakPositionX = 50 + (float)(key - minX) + (index * 50);

            if (peakPositionX > maxPositionX)
                maxPositionX = peakPositionX;

            var node = Instantiate(Peak);

            node.SetParent(ResultsHolder);

            // Height is the holder height scaled by relative abundance, so the top peak fills it.
            node.GetComponent<RectTransform>().sizeDelta = new Vector2(this.PeakWidth, ResultHolderRectTransform.rect.height * (float)value);

            // SetParent keeps the world position by default and may alter the local scale, so the
            // scale is reset.
            node.localScale = Vector2.one;

            node.GetComponent<RectTransform>().anchoredPosition = new Vector2(peakPositionX, 0);

            // Normalisation makes the largest abundance exactly 1, so equality finds the top peak.
            if (value == 1) /*most abundance value*/
                mostAbundantPositionX = peakPositionX;

            //For debuging, can cause performnace issue
            node.GetComponentInChildren<Text>().text = Math.Round(key, GraphSignificantDigits).ToString() + " - " + (Math.Round(value, 2) * 100).ToString("G15") + "%";
            index++;
        }

        // Content width leaves a 50-unit margin after the last bar.
        ResultHolderRectTransform.sizeDelta = new Vector2(maxPositionX + 50, ResultHolderRectTransform.sizeDelta.y);

        // If the content is wider than the viewport, the scrollbar moves to the top peak's
        // fractional position; otherwise the content is centred and horizontal scrolling is turned
        // off.
        if (maxPositionX > parentSizeDeltaX)
        {
            Scrollbar.value = mostAbundantPositionX / (maxPositionX + 50);
        }
        else
        {
            ResultHolderRectTransform.anchoredPosition = new Vector2(parentSizeDeltaX / 2 - ResultHolderRectTransform.rect.width / 2, ResultHolderRectTransform.anchoredPosition.y);

            ScrollRect.horizontal = false;
        }
    }

    private void DisplayReport(List<KeyValuePair<double, double>> values)
    {
        StringBuilder builder = new StringBuilder();

        // The sorted copy lists the most abundant peak first; abundances are printed as
        // percentages.
        var sortedValues = values.OrderByDescending(x => x.Value).ToArray();

        for (int i = 0, l = values.Count; i < l; i++)
        {
            KeyValuePair<double, double> item = sortedValues[i];

            builder.AppendLine(Math.Round(item.Key, ReportSignificantDigits).ToString() + " - " + Math.Round(item.Value * 100, ReportSignificantDigits).ToString() + "%");
        }

        ReportText.text = builder.ToString();

        builder.Length = 0;
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
