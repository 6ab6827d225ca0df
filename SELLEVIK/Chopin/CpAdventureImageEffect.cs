/*
 * Adds Unity standard-asset image effects as components on the camera passed to SetUp, tunes some
 * of their parameters, and removes them again. SetUp must run first, because every Add and Destory
 * method works on camera_.gameObject. Each effect field caches its component, so an Add call only
 * creates a component while that field is null. The Set methods return quietly when their effect
 * is absent. They either assign the value at once or start a tween keyed by TweenKey, and the
 * matching Destory call stops that tween. DestoryAll removes every effect and drops the camera and
 * image controller.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    [CpLuaClass]
    public class CpAdventureImageEffect : MonoBehaviour
    {

        /// <summary>
        /// Each of these holds the component created by the matching Add method, or null when that
        /// effect is absent; the Set and Destory methods check it first.
        /// </summary>
        private BlurOptimized blur_;
        private BloomOptimized bloom_;
        private SepiaTone sepia_tone_;
        private Grayscale gray_scale_;
        private NoiseAndScratches noise_and_scratches_;
        private MotionBlur motion_blur_;
        /// <summary>
        /// These serialized textures are copied into the noise effect only when
        /// AddNoiseAndScratches creates it, so changing them later does not touch an existing
        /// effect.
        /// </summary>
        [SerializeField] private Texture grainTexture_;
        [SerializeField] private Texture scratchTexture_;
        private Camera camera_;
        /// <summary>
        /// Created in SetUp; tweens run on camera_.gameObject and are addressed by a TweenKey
        /// value.
        /// </summary>
        private CpAdventureTweenController tween_;
        private CpAdventureImageController image_controller_;



        /// <summary>
        /// Must run before any Add or Destory method, since those dereference camera_ and tween_.
        /// </summary>
        [CpLuaIgnoreBind]
        public void SetUp(Camera camera, CpAdventureImageController image_controller)
        {
            this.camera_ = camera;
            tween_ = new CpAdventureTweenController();
            this.image_controller_ = image_controller;
        }
        #region Blur
        /// <summary>
        /// ブラーを追加
        /// </summary>
        public void AddBlur()
        {
            if (blur_ == null)
            {
                // The null check keeps at most one blur component, so a repeated AddBlur keeps the
                // existing one with its current blurSize.
                blur_ = this.camera_.gameObject.AddComponent<BlurOptimized>();
                blur_.blurShader = Shader.Find("Hidden/FastBlur");
            }
        }

        /// <summary>
        /// ブラーを消す
        /// </summary>
        public void DestoryBlur()
        {
            if (blur_ != null)
            {
                // The tween is stopped first because its callback writes blur_.blurSize; once
                // blur_ is set to null below, a callback still firing would dereference null.
                tween_.ValueStop(camera_.gameObject, (int)TweenKey.BlurSize);
                Destroy(blur_);
                blur_ = null;
            }
        }

        /// <summary>
        /// Each value is the key under which one parameter's tween is registered on the camera
        /// object; ValueTo and ValueStop must use the same key for one effect.
        /// </summary>
        private enum TweenKey
        {
            BlurSize = 0,
            BloomIntensity = 1,
            ModtionBlurAmount = 2,
        }

        /// <summary>
        /// ブラーの調整
        /// </summary>
        public void SetBlurSize(float value, float time = 0f, float delay = 0f, CpLuaModuleGalsalorTween.EaseType easeType = CpLuaModuleGalsalorTween.EaseType.BackIn)
        {
            if (blur_ == null)
            {
                return;
            }

            // The value is set at once only when time and delay are both zero; time 0 with delay 1
            // still tweens. For example, with blurSize at 0, value 3 and time 0.5, the tween moves
            // from 0 to 3 with the chosen ease, BackIn by default.
            if (time == 0f && delay == 0f)
            {
                blur_.blurSize = value;
            }
            else
            {
                tween_.ValueTo(
              camera_.gameObject,
            (int)TweenKey.BlurSize,
            blur_.blurSize,
            value,
            (v) =>
            {
                blur_.blurSize = v;
            },
            time,
            delay,
            CpLuaModuleGalsalorTween.Ease(easeType));
            }
        }
        #endregion Blur
        #region Bloom
        /// <summary>
        /// ブルームを追加
        /// </summary>
        public void AddBloom()
        {
            if (bloom_ == null)
            {
                bloom_ = this.camera_.gameObject.AddComponent<BloomOptimized>();
                bloom_.fastBloomShader = Shader.Find("Hidden/FastBloom");
            }
        }

        /// <summary>
        /// ブルームを消す
        /// </summary>
        public void DestoryBloom()
        {
            if (bloom_ != null)
            {
                // Stopped before destruction for the same reason as the blur tween: the callback
                // writes bloom_.intensity.
                tween_.ValueStop(camera_.gameObject, (int)TweenKey.BloomIntensity);
                Destroy(bloom_);
                bloom_ = null;
            }
        }

        /// <summary>
        /// ブームの調整
        /// </summary>
        public void SetBloomIntensity(float value, float time = 0f, float delay = 0f, CpLuaModuleGalsalorTween.EaseType easeType = CpLuaModuleGalsalorTween.EaseType.BackIn)
        {
            if (bloom_ == null)
            {
                return;
            }

            if (time == 0f && delay == 0f)
            {
                bloom_.intensity = value;
            }
            else
            {
                // The start value is the current intensity, so a second call during a running
                // tween starts from whatever value the first tween has reached.
                tween_.ValueTo(
              camera_.gameObject,
            (int)TweenKey.BloomIntensity,
            bloom_.intensity,
            value,
            (v) =>
            {
                bloom_.intensity = v;
            },
            time,
            delay,
            CpLuaModuleGalsalorTween.Ease(easeType));
            }
        }
        #endregion Bloom
        #region SepiaTone
        /// <summary>
        /// セピアトーンを追加
        /// </summary>
        public void AddSepiaTone()
        {
            if (sepia_tone_ == null)
            {
                sepia_tone_ = this.camera_.gameObject.AddComponent<SepiaTone>();
                sepia_tone_.shader = Shader.Find("Hidden/Sepiatone Effect");
            }
        }

        /// <summary>
        /// セピアトーンを消す
        /// </summary>
        public void DestorySepiaTone()
        {
            if (sepia_tone_ != null)
            {
                // Sepia, grayscale and noise have no tweened parameter, so their removal has no
                // tween to stop.
                Destroy(sepia_tone_);
                sepia_tone_ = null;
            }
        }
        #endregion SepiaTone
        #region GrayScale
        /// <summary>
        /// グレースケールを追加
        /// </summary>
        public void AddGrayScale()
        {
            if (gray_scale_ == null)
            {
                gray_scale_ = this.camera_.gameObject.AddComponent<Grayscale>();
                gray_scale_.shader = Shader.Find("Hidden/Grayscale Effect");
            }
        }

        /// <summary>
        /// グレールケール消す
        /// </summary>
        public void DestoryGrayScale()
        {
            if (gray_scale_ != null)
            {
                Destroy(gray_scale_);
                gray_scale_ = null;
            }
        }

        /// <summary>
        /// グレースケールの画像指定
        /// </summary>
        public void SetGrayScaleTextureRamp(int image_id)
        {
            if (gray_scale_ == null)
            {
                return;
            }

            // Three guards run in order: the grayscale effect must exist, the id must have an
            // AdvImageTablePeer row, and the image controller must return a sprite for it. If any
            // guard fails, the current ramp is left unchanged.
            var image_data = AdvImageTablePeer.GetByPk(image_id);
            if (image_data == null)
            {
                return;
            }

            var sprite = image_controller_.GetSprite(image_id);
            if (sprite == null)
            {
                return;
            }
            gray_scale_.textureRamp = sprite.texture;
        }
        #endregion GrayScale
        #region NoiseAndScratches
        /// <summary>
        /// ノイズアンドスクラッチを追加
        /// </summary>
        public void AddNoiseAndScratches()
        {
            if (noise_and_scratches_ == null)
            {
                noise_and_scratches_ = this.camera_.gameObject.AddComponent<NoiseAndScratches>();
                noise_and_scratches_.shaderRGB = Shader.Find("Hidden/Noise Shader RGB");
                noise_and_scratches_.shaderYUV = Shader.Find("Hidden/Noise Shader YUV");

                noise_and_scratches_.grainTexture = grainTexture_;
                noise_and_scratches_.scratchTexture = scratchTexture_;
            }
        }

        /// <summary>
        /// ノイズアンドスクラッチを消す
        /// </summary>
        public void DestoryNoiseAndScratches()
        {
            if (noise_and_scratches_ != null)
            {
                Destroy(noise_and_scratches_);
                noise_and_scratches_ = null;
            }
        }
        #endregion NoiseAndScratches
        #region MotionBlur
        /// <summary>
        /// モーションブラーを追加
        /// </summary>
        public void AddMotionBlur()
        {
            if (motion_blur_ == null)
            {
                motion_blur_ = this.camera_.gameObject.AddComponent<MotionBlur>();
                motion_blur_.shader = Shader.Find("Hidden/MotionBlur");
            }
        }

        /// <summary>
        /// モーションブラーを消す
        /// </summary>
        public void DestoryMotionBlur()
        {
            if (motion_blur_ != null)
            {
                // Stops the blurAmount tween, whose callback writes motion_blur_, before the
                // component is destroyed and the field is cleared.
                tween_.ValueStop(camera_.gameObject, (int)TweenKey.ModtionBlurAmount);
                Destroy(motion_blur_);
                motion_blur_ = null;
            }
        }


        /// <summary>
        /// モーションブラーの調整
        /// </summary>
        public void SetModtionBlurAmount(float value, float time = 0f, float delay = 0f, CpLuaModuleGalsalorTween.EaseType easeType = CpLuaModuleGalsalorTween.EaseType.BackIn)
        {
            if (motion_blur_ == null)
            {
                return;
            }

            if (time == 0f && delay == 0f)
            {
                motion_blur_.blurAmount = value;
            }
            else
            {
                tween_.ValueTo(
              camera_.gameObject,
            (int)TweenKey.ModtionBlurAmount,
            motion_blur_.blurAmount,
            value,
            (v) =>
            {
                motion_blur_.blurAmount = v;
            },
            time,
            delay,
            CpLuaModuleGalsalorTween.Ease(easeType));
            }
        }
        #endregion MotionBlur


        #region Image
        /// <summary>
        /// 画像のロード
        /// </summary>
        public void LoadImage(int image_id)
        {
            if (image_controller_ == null)
            {
                return;
            }
            // Does nothing when no image controller is set, for example after DestoryAll.
            image_controller_.LoadImage(image_id);
        }
        public bool IsLoadingImage(int image_id)
        {
            if (image_controller_ == null)
            {
                // Returns false when no controller is set, so a caller polling for completion
                // treats the load as finished.
                return false;
            }
            return image_controller_.IsLoading(image_id);
        }
        #endregion

        /// <summary>
        /// エフェクト全消し
        /// </summary>
        public void DestoryAll()
        {
            // The Destory calls come before camera_ is cleared because the blur, bloom and motion
            // blur ones call ValueStop on camera_.gameObject; after this, SetUp must run again
            // before any Add method.
            DestoryBloom();
            DestoryBlur();
            DestorySepiaTone();
            DestoryGrayScale();
            DestoryNoiseAndScratches();
            DestoryMotionBlur();

            camera_ = null;

            image_controller_ = null;
        }
    }
}
