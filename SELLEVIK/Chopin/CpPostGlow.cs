/*
 * Camera post-glow component that turns itself on only when the feature is allowed, the device
 * supports the glow shader and the user's config has glow on. Init runs that check, and base setup
 * happens only when the check passes. A per-scene table, indexed by SceneType, says whether glow
 * is used and which blur presets apply. Its entries read their presets from
 * ConstantNumberTablePeer when the component instance is created.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class CpPostGlow : PostGlow
    {
        /// <summary>
        /// Glowが有効か
        /// オプション設定で無効に設定しているときと、DXが無効の場合に false となる
        /// </summary>
        private bool _isGameOptionEnabled = false;

        /// <summary>
        /// The array order must match the SceneType values, because GetSceneGlowSettings indexes it
        /// by the enum's integer value. Entries with key 0 keep the default Medium and High
        /// presets; the other keys are read from the constant number table.
        /// </summary>
        private SceneGlowSetting[] _sceneGlowSettingArray = new SceneGlowSetting[]
        {
            new SceneGlowSetting(false, 0, 0),       //  - SceneType.Invalid,
            new SceneGlowSetting(true, 0, 0),        //  - SceneType.Default,
            new SceneGlowSetting(false, 0, 0),       //  - SceneType.PlayerSelect,
            new SceneGlowSetting(true, 129, 130),    //  - SceneType.Home,
            new SceneGlowSetting(true, 131, 132),    //  - SceneType.Equipment,
            new SceneGlowSetting(false, 0, 0),       //  - SceneType.Blacksmith,
            new SceneGlowSetting(true, 137, 138),    //  - SceneType.Gacha,
            new SceneGlowSetting(true, 139, 140),    //  - SceneType.Adventure,
            new SceneGlowSetting(true, 133, 134),    //  - SceneType.Field,
            new SceneGlowSetting(true, 135, 136),    //  - SceneType.Battle,
        };

        /// <summary>
        /// シーン毎のGlow設定
        /// </summary>
        public enum SceneType
        {
            /// <summary>
            /// Each value is used as an array index, so a new scene type needs an entry at the same
            /// position in _sceneGlowSettingArray.
            /// </summary>
            Invalid = 0,
            Default,
            PlayerSelect,
            Home,
            Equipment,
            Blacksmith,
            Gacha,
            Adventure,
            Field,
            Battle,
        };

        /// <summary>
        /// 低スペック端末用
        /// グローのブラーを低難度にして処理を軽くする
        /// </summary>
        public static readonly int kGraphicLevelHigh = 0;

        /// <summary>
        /// シーン毎のGlow設定
        /// </summary>
        public class SceneGlowSetting
        {
            public bool _applyDefaultGlowMaterial;

            /// <summary>
            /// Set from the constructor's first argument, for example false for PlayerSelect and
            /// Blacksmith.
            /// </summary>
            public bool _enableGlow = true;
            /// <summary>
            /// グローのブラー
            /// 通常の端末はこっち
            /// </summary>
            private Blur.BlurPresetType _blurPreset = Blur.BlurPresetType.Medium;

            /// <summary>
            /// グローのブラー
            /// 低スペック端末(kGraphicLevelHigh指定)はこっち
            /// 低めに設定
            /// </summary>
            private Blur.BlurPresetType _blurPresetHigh = Blur.BlurPresetType.High;

            public Blur.BlurPresetType BlurPreset
            {
                get
                {
                    return _blurPreset;
                }
            }

            public Blur.BlurPresetType BlurPresetHigh
            {
                get
                {
                    return _blurPresetHigh;
                }
            }

            /// <summary>
            /// A key of zero or below leaves the matching default preset. For the Home entry, keys
            /// 129 and 130 each fetch a table value, which is cast to a BlurPresetType.
            /// </summary>
            public SceneGlowSetting(bool enableGlow, int keyBlurQuality, int keyBlurQualityHigh)
            {
                _enableGlow = enableGlow;

                if (keyBlurQuality > 0)
                {
                    _blurPreset = (Blur.BlurPresetType)ConstantNumberTablePeer.GetValue((ConstantNumberTablePeer.KEY)keyBlurQuality);
                }

                if (keyBlurQualityHigh > 0)
                {
                    _blurPresetHigh = (Blur.BlurPresetType)ConstantNumberTablePeer.GetValue((ConstantNumberTablePeer.KEY)keyBlurQualityHigh);
                }
            }
        }

        /// <summary>
        /// The conditions short-circuit in order. FindObjectOfType runs only after the restriction
        /// and shader checks pass, and it needs a CpGameMain in the scene at that point.
        /// </summary>
        public static bool IsGameOptionEnabled()
        {
            bool isGameOptionEnabled = false;

            //ポストグローの実行が有効
            if (
                RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.POST_GLOW)
                &&
                ShaderUtility.CheckPostGlowShaderSupportDevice()
                &&
                GameObject.FindObjectOfType<CpGameMain>().LocalData.GameConfigration.IsGlowEffectOn
                )
            {
                isGameOptionEnabled = true;
            }

            return isGameOptionEnabled;
        }

        /// <summary>
        /// Reuses an existing CpPostGlow on the object, so repeated calls never add a second
        /// component.
        /// </summary>
        public static CpPostGlow AddComponent(GameObject dest)
        {
            CpPostGlow component = dest.GetComponent<CpPostGlow>();
            if (component == null)
            {
                component = dest.AddComponent<CpPostGlow>();
            }
            return component;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        override public void Init()
        {
            // Setting enabled to false stops Unity's per-frame callbacks for this component.
            _isGameOptionEnabled = IsGameOptionEnabled();

            //有効/無効
            enabled = _isGameOptionEnabled;
            // Returning early skips base.Init, so a disabled glow does no base setup.
            if (!_isGameOptionEnabled)
            {
                return;
            }
            //設定が有効
            base.Init();
        }

        /// <summary>
        /// カメラのSceneTypeにより、処理しないカメラを設定する
        /// Glowの処理にコストがかかるため、必要な場所だけに適用する
        /// </summary>
        /// <returns></returns>
        public SceneGlowSetting GetSceneGlowSettings(SceneType sceneType)
        {
            // No range check is made; a value outside 0 to 9 throws IndexOutOfRangeException. For
            // example, Battle is 9, which selects the last entry with keys 135 and 136.
            int sceneTypeIndex = (int)sceneType;
            SceneGlowSetting sceneGlowSettings = _sceneGlowSettingArray[sceneTypeIndex];
            return sceneGlowSettings;
        }
    }
}
