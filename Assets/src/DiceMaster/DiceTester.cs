/*
 * An editor context-menu helper that logs every normal of the shared mesh on this object's
 * MeshCollider.
 */
namespace DiceMaster {
    using UnityEngine;
    public class DiceTester : MonoBehaviour {
        [ContextMenu("Check Normals")]
        void CheckNormals(){
            var mc = GetComponent<MeshCollider>();
            var normals = mc.sharedMesh.normals;
            foreach (var n in normals){
                Debug.Log(n);
            }
        }
    }
}
