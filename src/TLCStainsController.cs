using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// Loads stains from the user's local JSON copy when it reads, else from the built-in asset, and
/// builds one tile per stain. Edits to use and comments are written back to the local file.
/// </summary>
public class TLCStainsController : MonoBehaviour
{
    TLCStainsController instance;

    /// <summary>
    /// User selected as default
    /// </summary>
    public int CurrentTLCStainIndex;

    /// <summary>
    /// The reference to the TLC Stain database file
    /// </summary>
    public TextAsset TLCStainsDatabase;

    /// <summary>
    /// The database loaded from file
    /// </summary>
    public List<TLCStain> TLCStains = new List<TLCStain>();

    /// <summary>
    /// The gameobject with InputField component to show use
    /// </summary>
    public InputField UsedForInputFieldObject;

    /// <summary>
    /// The gameobject with InputField component to show comments
    /// </summary>
    public InputField CommentsInputFieldObject;

    /// <summary>
    /// The Content gameobject with Vertical Layout Group component
    /// for TLCStainPrefabs instanitation
    /// </summary>
    public Transform TLCStainObjectContainer;

    /// <summary>
    /// TLCStain prefab to be instantiated on Start()
    /// </summary>
    public GameObject TLCStainObjectPrefab;

    /// <summary>
    /// The transform object for a text objects generation
    /// </summary>
    public Transform RecipeAdvancedGroup;

    /// <summary>
    /// The text Prefab object to be used as a template for instanitations
    /// </summary>
    public GameObject RecipeTextObjectPrefab;

    /// <summary>
    /// Overwritten by UpdateFontSize before each formula is formatted, so this value is used only
    /// if ReplaceNumbers runs first.
    /// </summary>
    float fontSize = 10f; //a default value based on prefab

    /// <summary>
    /// A factor used for size tag when generating stain formulas
    /// Lower the value, lower the multiplier
    /// </summary>
    float fontSizeSubscriptFactor = 1.5f;

    /// <summary>
    /// Values extracted from recipe
    /// </summary>
    float[] recipeValues;

    /// <summary>
    /// A recipe split into new lines
    /// </summary>
    string[] recipeLines;

    /// <summary>
    /// A recipe template for updating the values
    /// </summary>
    string recipeTemplate;

    /// <summary>
    /// A variable to store for match index
    /// </summary>
    int matchIndex;

    /// <summary>
    ///  Multiple recipe's values by a value
    /// </summary>
    public float RecipeValuesModifier = 1f;

    /// <summary>
    /// The local database filname
    /// </summary>
    string local_database_filename = "LocalTLCStainsDatabase.json";

    /// <summary>
    /// Path to the local database folder
    /// </summary>
    string local_database_path;

    /// <summary>
    /// Path to the local database file
    /// </summary>
    string local_database_fullpath;

    static UnityEngine.Events.UnityAction db;

    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
        // Registered as the static instance that TLCStainTextController reads.
        instance = gameObject.GetComponent<TLCStainsController>();

        //assign instance to a static one if a new instance of engine needed later.
        TLCStainTextController.TLCSinstance = instance;

        //get the path to the folder
        local_database_path = Path.Combine(Application.persistentDataPath, "TLCStains");

        //create path to local file
        local_database_fullpath = Path.Combine(local_database_path, local_database_filename);

        //load database
        if (!LoadLocalDatabase())
        {
            // Runs when the local file is missing or fails to parse, so user edits in a broken
            // local file are replaced in memory by the built-in list.
            CreateDatabase();
        }

        // Assumes at least one stain. An empty list throws here, before the empty check in
        // InstantiateObjects is reached.
        ShowFirstTLCStainOnStart();

        //instantiate objects with deaulf values.
        InstantiateObjects();
    }

    /// <summary>
    /// Displays a content on start based on item number 0
    /// </summary>
    void ShowFirstTLCStainOnStart()
    {
        TLCStain t = TLCStains[0];
        UsedForInputFieldObject.text = t.Use;
        CommentsInputFieldObject.text = t.Comments;


        // When the recipe has no <v> values, AnalyzeRecipe has already shown it as plain text, so
        // scaling is skipped.
        if (!AnalyzeRecipe(0))
        {
            return;
        }

        DisplayUpdatedRecipe();
    }

    /// <summary>
    /// A math function to get a modified value for with tag
    /// </summary>
    /// <param name="textObject">the reference to the text object</param>
    void UpdateFontSize(Text textObject)
    {
        // Subscript size is the text size divided by the factor and rounded, for example 14 / 1.5
        // = 9.33, which becomes 9.
        fontSize = Mathf.Round(textObject.fontSize / fontSizeSubscriptFactor);
    }

    /// <summary>
    /// Instanitate a prefabs and assigns methods and parameters
    /// </summary>
    void InstantiateObjects()
    {
        if (TLCStains.Count == 0)
        {
            throw new ArgumentNullException("TLCStainsController: InstantiateObject -> TLCStains list is empty");

        }

        // The loop index becomes the tile index, so tile order must match the TLCStains order used
        // by DisplayRecipe and the Current index.
        for (int i = 0; i < TLCStains.Count; i++)
        {
            //insantiate the object and reference it
            GameObject tlcObject = Instantiate(TLCStainObjectPrefab,
                                                TLCStainObjectContainer);

            //set a scale to one
            tlcObject.GetComponent<RectTransform>().localScale = Vector3.one;

            //add a component for the controls
            TLCStainTileController tlc = tlcObject.AddComponent<TLCStainTileController>();
            tlc.TLCStainsControllerInstance = instance;
            tlc.index = i;
            tlc.textObject = tlcObject.GetComponentInChildren<Text>();

            tlc.textObject.text = UpdateFormula(TLCStains[i].Stain,
                                                tlc.textObject);
        }
    }

    /// <summary>
    /// Updates the TLC stain string based on the formula and the text object
    /// </summary>
    /// <param name="formula">TLC Stain string</param>
    /// <param name="textObject">the text object reference for font properties</param>
    /// <returns>A formated TLC Stain string with tags</returns>
    public string UpdateFormula(string formula, Text text)
    {
        UpdateFontSize(text);

        // Matches a letter or a closing parenthesis followed by digits, so "H2SO4" becomes H, then
        // a sized 2, then SO, then a sized 4. The range A-z also admits the characters between 'Z'
        // and 'a'.
        string pattern = @"([a-zA-z]\d+)|(\)\d+)";
        Regex regex = new Regex(pattern);
        MatchEvaluator evaluator = new MatchEvaluator(ReplaceNumbers);
        return regex.Replace(formula, evaluator);
    }

    /// <summary>
    /// A function that converts a numric value to the size tag, gagically
    /// </summary>
    /// <param name="m">Match</param>
    /// <returns>Formatted string value with a size tag</returns>
    string ReplaceNumbers(Match m)
    {
        if (m.Value == string.Empty)
        {
            return string.Empty;
        }

        string prefix = string.Empty;
        string subscript = string.Empty;

        // Starts at 1 because the first character is always the letter or ')'. Every digit from
        // the first one to the end is wrapped in one size tag.
        for (int i = 1; i < m.Value.Length; i++)
        {
            if (Char.IsDigit(m.Value[i]))
            {
                prefix = m.Value.Substring(0, i);

                subscript = "<size="
                              + fontSize.ToString()
                              + ">"
                              + m.Value.Substring(i, m.Value.Length - i)
                              + "</size>";
                break;
            }
        }

        return prefix + subscript;
    }

    /// <summary>
    /// Laods a builtin database into a List item
    /// </summary>
    void CreateDatabase()
    {
        if (TLCStainsDatabase == null)
        {
            throw new NullReferenceException("TLCStainsController: CreateDatabase -> TLCStainsDatabase reference is not set");
        }

        TLCStains = LitJson.JsonMapper.
                    ToObject<List<TLCStain>>(TLCStainsDatabase.ToString());
    }

    /// <summary>
    /// Tires to save to local database accessible by a scientist.
    /// </summary>
    void SaveLocalDatabase()
    {
        //test directory existance
        if (!Directory.Exists(local_database_path))
        {
            //create one;
            Directory.CreateDirectory(local_database_path);
        }

        //tires to save a file with the current database
        try
        {
            File.WriteAllText(local_database_fullpath,
           LitJson.JsonMapper.ToJson(TLCStains));
        }
        catch
        {
            //cannot save file, print exception
            ModalWindowInitializer.ShowMessage("Saving file failed, contact support.",
                                               null, 4f);
        }
    }

    /// <summary>
    /// A bool response loading the local database fole to a database
    /// </summary>
    /// <returns></returns>
    bool LoadLocalDatabase()
    {
        //tries to load the database from local storage
        if (File.Exists(local_database_fullpath))
        {
            try
            {
                // A file that parses but holds an empty list still counts as loaded, and Start
                // then fails on item 0.
                TLCStains = LitJson.JsonMapper
                    .ToObject<List<TLCStain>>(File.ReadAllText(local_database_fullpath));
                return true;
            }
            catch
            {
                //actions while exception clause return value
                ModalWindowInitializer
                    .ShowMessage("Local database failed to load, contact support.",
                    null, 4f);
                return false;
            }
        }
        return false;
    }

    /// <summary>
    ///  instantiates a text prefab and return a GameObject to it
    /// </summary>
    /// <param name="text">Text to be added to a prefab test property</param>
    /// <returns>Newly instantiated GameObject</returns>
    GameObject InstantiateTextPrefab(string text)
    {
        GameObject go = Instantiate(RecipeTextObjectPrefab, RecipeAdvancedGroup);

        Text t = go.GetComponent<Text>();
        t.text = UpdateFormula(text, t);

        go.transform.localScale = Vector3.one;

        return go;
    }

    /// <summary>
    /// Removes the existing children of an object
    /// </summary>
    void ClearOldTextPrefabs()
    {

        // Destroy is deferred to the end of the frame, so childCount does not shrink during this
        // loop and every child is reached.
        for (int i = 0; i < RecipeAdvancedGroup.childCount; i++)
        {
            Destroy(RecipeAdvancedGroup.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Displays a recipe on selection a TLCStain based on index
    /// </summary>
    /// <param name="index">index of the current TLCStainTileController</param>
    public void DisplayRecipe(int index)
    {

        if (!AnalyzeRecipe(index))
        {
            return;
        }

        DisplayUpdatedRecipe();

    }

    /// <summary>
    /// Displays an updated recipe
    /// </summary>
    public void DisplayUpdatedRecipe()
    {
        ClearOldTextPrefabs();

        //multiple recipe values by modifier
        float[] modifiedRecipeValues = new float[recipeValues.Length];
        // Scaling always starts from the values parsed from the recipe, so repeated updates do not
        // compound. For example, 2.5 with a modifier of 2 gives 5.
        for (int i = 0; i < recipeValues.Length; i++)
        {
            modifiedRecipeValues[i] = recipeValues[i] * RecipeValuesModifier;
        }

        //update the recipe
        string newRecipe = UpdatedRecipe(modifiedRecipeValues);

        //split the new recipe into new lines
        // Lines are split on ';' after the values are substituted. The text controllers below are
        // attached by line index, on the assumption of one value per line.
        recipeLines = newRecipe.Split(';');

        //display a new recipe
        for (int i = 0; i < recipeLines.Length; i++)
        {
            //instantiate new text prefabs
            GameObject go = InstantiateTextPrefab(recipeLines[i]);

            // Lines beyond the count of values still get a text object, but no value controller.
            if (i >= recipeValues.Length)
            {
                continue;
            }
            //add new TLCSTainTextController and an original Values
            TLCStainTextController tlc = go.AddComponent<TLCStainTextController>();
            tlc.value = recipeValues[i];
        }
    }
    /// <summary>
    /// Tries to extract a recipe into array of floats and strings
    /// </summary>
    /// <param name="index">the index of the TLCStain</param>
    /// <returns></returns>
    bool AnalyzeRecipe(int index)
    {
        string recipe = TLCStains[index].Recipe;

        recipeLines = null;
        recipeValues = null;

        // Only plain decimals inside <v> tags are scalable, such as <v>12.5</v>. Signs, exponents
        // and commas do not match.
        string pattern = "<v>([0-9]+(\\.[0-9]+)?)</v>";
        MatchCollection m = Regex.Matches(recipe, pattern);

        //setup the regex and maatch evaluator
        Regex regex = new Regex(pattern);
        MatchEvaluator eval = new MatchEvaluator(recipeMatchEvaluator);

        //get the recipe templte with values changed to field indexes
        recipeTemplate = regex.Replace(recipe, eval);
        // matchIndex is incremented by the evaluator during Replace and reset here, so the next
        // recipe's placeholders start again at {0}.
        matchIndex = 0;

        if (m.Count == 0)
        {
            ClearOldTextPrefabs();
            InstantiateTextPrefab(recipe.Replace(';', '\n'));
            return false;
        }

        //instantiate Values array
        recipeValues = new float[m.Count];

        //extract the numberical values
        for (int i = 0; i < m.Count; i++)
        {
            Match match = m[i];
            // Parsed with the invariant culture to match the dot required by the pattern, whatever
            // the device locale.
            recipeValues[i] = float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
        }

        return true;
    }

    /// <summary>
    /// An regular expression evaluator
    /// </summary>
    /// <param name="m">current match instance</param>
    /// <returns>formatted string with index</returns>
    string recipeMatchEvaluator(Match m)
    {
        matchIndex += 1;
        // Each match becomes a numbered placeholder in order, {0}, {1} and so on, matching the
        // recipeValues indices used by string.Format.
        return "{" + (matchIndex - 1).ToString() + "}";
    }
    /// <summary>
    /// Updates a recipe with provided values
    /// </summary>
    /// <param name="values">a float value to be inserted into the recipe template</param>
    /// <returns>a string with newly inserted values.</returns>
    string UpdatedRecipe(float[] values)
    {
        string[] modifiedValues = new string[values.Length];

        for (int i = 0; i < values.Length; i++)
        {
            // Formatted with the current culture, so the displayed decimal separator follows the
            // device locale.
            modifiedValues[i] = values[i].ToString("G7");
        }

        // Any literal braces in a recipe would be read as format items by string.Format.
        return string.Format(recipeTemplate, modifiedValues);
    }

    //  ---  UI  ---

    /// <summary>
    /// Updates the TLC stain engine. 
    /// This affects the following fields: Use & Comments.
    /// </summary>
    public void UpdateTLCStain()
    {
        // Only Use and Comments are copied back from the fields before the whole list is saved.
        TLCStains[CurrentTLCStainIndex].Comments = CommentsInputFieldObject.text;
        TLCStains[CurrentTLCStainIndex].Use = UsedForInputFieldObject.text;

        SaveLocalDatabase();
    }

    /// <summary>
    /// Resets the selected TLC stain to its original state
    /// </summary>
    public void ResetTLCStain()
    {
        if (TLCStainsDatabase == null)
        {
            return;
        }
        // Reset is done only when a local copy exists, because otherwise the built-in data is
        // already in use.
        if (!File.Exists(local_database_fullpath))
        {
            return;
        }

        List<TLCStain> t = new List<TLCStain>();

        try
        {
            t = LitJson.JsonMapper.ToObject<List<TLCStain>>(TLCStainsDatabase.ToString());
        }
        catch (Exception e)
        {
            ModalWindowInitializer.ShowMessage("Error:"
                                                + e.Message);
            return;
        }

        // Relies on the built-in and local lists having the same order and length at this index.
        TLCStains[CurrentTLCStainIndex] = t[CurrentTLCStainIndex];

        UsedForInputFieldObject.text = TLCStains[CurrentTLCStainIndex].Use;
        CommentsInputFieldObject.text = TLCStains[CurrentTLCStainIndex].Comments;
        t = null;

        SaveLocalDatabase();
    }

    /// <summary>
    /// Deletes the local copy of the database
    /// </summary>
    public void RemoveLocalDatabase()
    {
        if (!File.Exists(local_database_fullpath))
        {
            ModalWindowInitializer.ShowMessage("There is no user copy of TLC stains datafile.");
            return;
        }

        // The deletion runs only from the confirm button. The in-memory list is not reloaded
        // afterwards.
        ModalWindowInitializer
            .ShowMessageWithButtons("Do you really want to remove local TLC stain file." +
                                    "\n<color=yellow>This is action is irreversible!</color>",
                                    new UnityEngine.Events.UnityAction(deleteLocalDatabase),
                                    new UnityEngine.Events.UnityAction(ModalWindowInitializer.UnityActionEmpty));
    }

    /// <summary>
    /// Delete local database file
    /// </summary>
    private void deleteLocalDatabase()
    {
        if (File.Exists(local_database_fullpath))
        {
            File.Delete(local_database_fullpath);
        }
    }
}
