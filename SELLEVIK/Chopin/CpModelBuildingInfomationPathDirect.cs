/*
 * Describes a model found directly by asset bundle path and prefab name, with avatar info
 * defaulting to tribe 1.
 */
namespace SELLEVIK.Chopin {
    public class CpModelBuildingInfomationPathDirect : CpModelBuildingInfomation {
        public CpModelBuildingInfomationPathDirect() {
            AvatarInfo = new CpAvatarInfo();
            AvatarInfo.Tribe = 1;
        }

        public override CpAvatarInfo AvatarInfo { get; protected set; }

        public string AssetBundlePath { get; set; }

        public string PrefabName { get; set; }

        /// <summary>
        /// Copies the name, both path fields and the motion path only when rhs is this type or
        /// derives from it; null or any other type leaves this object unchanged, and AvatarInfo is
        /// never copied.
        /// </summary>
        public override void Import(CpModelBuildingInfomation rhs) {
            CpModelBuildingInfomationPathDirect data_model = rhs as CpModelBuildingInfomationPathDirect;
            if (null == data_model) {
                return;
            }

            Name = rhs.Name;
            AssetBundlePath = data_model.AssetBundlePath;
            PrefabName = data_model.PrefabName;
            DesignedMotionPath = data_model.DesignedMotionPath;
        }
    }
}
