/*
 * Holds a float value in a min–max range and keeps its rate, (value − min) / (max − min), up to
 * date. Each setter of Value, ValueMax and ValueMin recomputes the rate and calls
 * OnChangedValueRate, which subclasses override to react. When is_range_fix_ is set, the value is
 * clamped into the range and the rate into 0–1. Otherwise both may fall outside it.
 */
using UnityEngine;

namespace SELLEVIK.Chopin {
    public class CpUtilRate : MonoBehaviour {
        [SerializeField]
        private float value_ = 0f;
        [SerializeField]
        private float value_max_ = 1f;
        [SerializeField]
        private float value_min_ = 0f;
        [SerializeField]
        private bool is_range_fix_ = false;
        /// <summary>
        /// Starts at 0 and is only recomputed by the setters, so values set in the Inspector do not
        /// show up until a setter runs.
        /// </summary>
        private float value_rate_ = 0f;
        public float Value {
            get {
                return this.value_;
            }
            set {
                this.value_ = value;
                // The clamp uses the current min and max. A later change to them does not clamp
                // the stored value again.
                if( is_range_fix_ == true) {
                    this.value_ = Mathf.Clamp( this.value_, this.ValueMin, this.ValueMax );
                }
                CalcCurrentRate();
            }
        }
        public float ValueMax {
            get {
                return this.value_max_;
            }
            set {
                // The 0.0001 floor keeps the maximum positive, so setting 0 stores 0.0001.
                this.value_max_ = Mathf.Max( value, 0.0001f );
                CalcCurrentRate();
            }
        }
        public float ValueMin {
            get {
                return this.value_min_;
            }
            set {
                this.value_min_ = Mathf.Max( value, 0 );
                CalcCurrentRate();
            }
        }
        public bool IsRangeFix { get { return this.is_range_fix_; } }
        public float ValueRate { get { return this.value_rate_; } }
        protected float CalcCurrentRate() {
            // Example: min 0, max 4 and value 1 give 0.25. Value 6 gives 1.5 unless the range is
            // fixed.
            float result = (this.value_ - this.value_min_) / (this.value_max_ - this.value_min_);
            this.value_rate_ = this.is_range_fix_ ? Mathf.Clamp01( result ) : result;
            this.OnChangedValueRate( this.value_rate_ );
            return this.value_rate_;
        }
        protected float GetCurrentValue() {
            // Inverse of the rate formula: a rate of 0.25 with min 0 and max 4 returns 1. With a
            // clamped rate, this returns the clamped value.
            return (this.value_max_ - this.value_min_) * this.value_rate_ + this.value_min_;
        }
        protected virtual void OnChangedValueRate(float value_rate) {

        }
    }
}
