/*
 * A Graphic that draws nothing: material and vertex dirty notifications are dropped, so no rebuild
 * is requested, and any mesh that is populated stays empty.
 */
using UnityEngine.UI;

namespace Assets.Utilities
{
    public class NonDrawingGraphic : Graphic
    {
        public override void SetMaterialDirty()
        {

        }

        public override void SetVerticesDirty()
        {

        }

        /// Probably not necessary since the chain of calls `Rebuild()`->`UpdateGeometry()`->`DoMeshGeneration()`->`OnPopulateMesh()` won't happen; so here really just as a fail-safe.
        protected override void OnPopulateMesh(VertexHelper vh) 
        { 
            vh.Clear(); 
        }
    }
}
