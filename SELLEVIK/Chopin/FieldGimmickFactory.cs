/*
 * Creates and pools gimmick objects. Initialize must run first to set the parent and load both
 * prefabs from Resources. UseGimmickObject returns the first pooled gimmick of the requested type
 * whose Use is false and marks it used. Otherwise it instantiates the prefab under the root, tags
 * it, attaches the matching component and adds it to the pool. Objects are never removed from the
 * pool; a gimmick becomes reusable once its Use flag is cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class FieldGimmickFactory
    {
        private static string kPrefabPath_TresureBox = "Package/Graphic/Model/Misc/TresureBox_Wood";

        private static string kPrefabPath_TraceSymbol = "Package/Graphic/Model/Misc/TraceSymbol";

        private Transform root_object_;

        private Dictionary<CpFieldGimmickManager.GIMMICK_TYPE, GameObject> base_objects_ = new Dictionary<CpFieldGimmickManager.GIMMICK_TYPE, GameObject>();

        /// <summary>
        /// 5 is only the starting capacity; the list grows as needed.
        /// </summary>
        private List<ICpFieldGimmick> object_pool_ = new List<ICpFieldGimmick>(5);

        public void Initialize(Transform root)
        {
            root_object_ = root;
            base_objects_.AddOrReplace(CpFieldGimmickManager.GIMMICK_TYPE.TresureBox, Resources.Load<GameObject>(kPrefabPath_TresureBox));
            base_objects_.AddOrReplace(CpFieldGimmickManager.GIMMICK_TYPE.TraceSymbol, Resources.Load<GameObject>(kPrefabPath_TraceSymbol));
        }

        public object UseGimmickObject(CpFieldGimmickManager.GIMMICK_TYPE type)
        {
            for (int cnt = 0; cnt < object_pool_.Count; ++cnt)
            {
                if (object_pool_[cnt].Use == false && object_pool_[cnt].Type == (int)type)
                {
                    object_pool_[cnt].Use = true;
                    return object_pool_[cnt];
                }
            }
            // The dictionary indexer throws if Initialize has not loaded this type.
            var objs = GameObject.Instantiate(base_objects_[type]);
            // Unity throws if this tag is not defined in the project's tags.
            objs.tag = "EnemySymbol";
            objs.transform.SetParent(root_object_);
            ICpFieldGimmick rt_object = null;
            switch (type)
            {
                case CpFieldGimmickManager.GIMMICK_TYPE.TresureBox:
                    rt_object = objs.AddComponent<CpFieldGimmickTresureBox>();
                    break;
                case CpFieldGimmickManager.GIMMICK_TYPE.TraceSymbol:
                    rt_object = objs.AddComponent<CpFieldGimmickTraceSymbol>();
                    break;
            }
            // Type is set only here, and the pool search above relies on it.
            rt_object.Type = (int)type;
            rt_object.Use = true;
            object_pool_.Add(rt_object);
            return rt_object;
        }
    }

}
