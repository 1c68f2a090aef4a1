// Builder of the TLC stain recipes: TLCStainsController with the stain database, the list that
// gets a tile per stain, the use and comments fields, the recipe lines, the save, reset and
// remove buttons and the on-screen keyboard.
using UnityEngine;
using UnityEngine.UI;

namespace ChemPlayer
{
    public static class TLCStainsScene
    {
        public static void Build()
        {
            GameObject canvas = Ui.Canvas();
            Transform c = canvas.transform;
            Ui.Text(c, "Title", "TLC Stains");
            TLCStainsController stains = canvas.AddComponent<TLCStainsController>();
            stains.TLCStainsDatabase = Resources.Load("TLCStains/TLCStainsDatabase") as TextAsset;
            stains.TLCStainObjectContainer = Ui.Scroll(c, "Stains", 500, 900).content;
            // a tile: its text shows the stain; the controller adds its TLCStainTileController
            stains.TLCStainObjectPrefab = Host.BuildAsset(() =>
            {
                GameObject tile = Ui.Node("TLCStain", null, 480, 60);
                tile.AddComponent<Image>();
                Ui.Text(tile.transform, "Text", "", 460, 60);
                return tile;
            });
            stains.UsedForInputFieldObject = Ui.Input(c, "UsedForInputFieldObject", "Used for", 800, 120);
            stains.CommentsInputFieldObject = Ui.Input(c, "CommentsInputFieldObject", "Comments", 800, 160);
            stains.RecipeAdvancedGroup = Ui.Node("RecipeAdvancedGroup", c, 800, 400).transform;
            // a recipe line; the controller adds a TLCStainTextController to each line with a value
            stains.RecipeTextObjectPrefab = Host.BuildAsset(() => Ui.Text(null, "RecipeLine", "", 800, 40).gameObject);
            Ui.Button(c, "UpdateTLCStain", "Save", Ui.M(stains, "UpdateTLCStain"));
            Ui.Button(c, "ResetTLCStain", "Reset", Ui.M(stains, "ResetTLCStain"));
            Ui.Button(c, "RemoveLocalDatabase", "Remove local copy", Ui.M(stains, "RemoveLocalDatabase"));
            // a recipe line opens it for the new amount
            KeyboardBuilders.VirtualKeyboard(c);
            Ui.BackKeyAndQuickAccess(c);
        }
    }
}
