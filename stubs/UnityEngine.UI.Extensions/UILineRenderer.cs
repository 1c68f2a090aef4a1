// Stand-in for the UI Extensions package's UILineRenderer (not that package): it keeps its points
// and flags for the scripts and the host to read; nothing is drawn.
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        public Vector2[] Points = new Vector2[0];
        public bool RelativeSize;
        public bool LineList;
    }
}
