/*
 * Base game helpers for visual effects. PlayFx instantiates an effect and prepends a parent
 * rotation, AttachFx replaces the effect held in a caller's slot and parents it to a transform,
 * and Update is an overridable per-frame hook that does nothing.
 */
namespace Obnotia.Game {
    using UnityEngine;
    using Obnotia.Core;

    public class SGame {
        public GameObject PlayFx(string assetFx, Vector3 position, Quaternion parentRotation) {
            GameObject effect = SApplication.Instantiate(assetFx, position);
            effect.transform.rotation = parentRotation * effect.transform.rotation;
            return effect;
        }

        /// <summary>
        /// The previous effect in the slot is destroyed first. copyRotation chooses between PlayFx
        /// and plain instantiation, and the new effect always becomes a child of bone.
        /// </summary>
        public void AttachFx(ref GameObject effect, string fxAsset, Transform bone, bool copyRotation = true) {
            SApplication.DestroyAndNull(ref effect);

            if (copyRotation) {
                effect = PlayFx(fxAsset, bone.position, bone.rotation);
            } else {
                effect = SApplication.Instantiate(fxAsset, bone.position);
            }
            
            effect.transform.parent = bone;
        }
        
        public virtual void Update(float dt) { }
    }
}
