using Spine.Unity;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Makes the round's objects. The project has no prefabs, so each object is built here with the
    /// components its scripts look up, over placeholder skeletons.
    /// </summary>
    public class ModelMgr
    {
        /// <summary>
        /// The round's scene: its ticker and the cat, "Role".
        /// </summary>
        public GameObject CreateBuyu()
        {
            GameObject scene = new GameObject("Buyu");
            scene.AddComponent<BuyuTiker>();
            GameObject role = new GameObject("Role");
            role.transform.SetParent(scene.transform);
            role.transform.position = new Vector3(-600, -180, -100);
            role.AddComponent<SkeletonAnimation>();
            role.AddComponent<BoneFollower>();
            role.AddComponent<RoleModel>();
            return scene;
        }

        public GameObject CreateFish(string model)
        {
            GameObject fish = createSkeleton(model, "Spine/Fish/" + model);
            fish.AddComponent<TimeBezierCurve>();
            return fish;
        }

        /// <summary>
        /// A hit effect, or a hold effect for the hold loops, with its particles.
        /// </summary>
        public GameObject CreateHitEffect(string path)
        {
            GameObject effect = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            GameObject particle = new GameObject("Particle");
            particle.AddComponent<ParticleSystem>();
            particle.transform.SetParent(effect.transform);
            if (path.EndsWith("HoldLoop"))
            {
                effect.AddComponent<HoldEffect>();
            }
            else
            {
                effect.AddComponent<HitEffect>();
            }
            return effect;
        }

        /// <summary>
        /// The cat for a panel; name picks another skeleton than the cat's.
        /// </summary>
        public GameObject CreateRoleModel(string name)
        {
            return createSkeleton("RoleModel", ResUtil.GetRoleDataAssetPath(string.IsNullOrEmpty(name) ? "zhujue_cat" : name));
        }

        public GameObject CreateComboEffect()
        {
            GameObject effect = createSkeleton("ComboEffect", "Spine/Effect/combo");
            effect.transform.position = new Vector3(0, 300, -60);
            effect.AddComponent<ComboEffectHold>();
            return effect;
        }

        private GameObject createSkeleton(string name, string path)
        {
            GameObject go = new GameObject(name);
            SkeletonAnimation anim = go.AddComponent<SkeletonAnimation>();
            SpineUtil.ChangeDataAsset(anim, path);
            anim.Initialize(true);
            return go;
        }
    }
}
