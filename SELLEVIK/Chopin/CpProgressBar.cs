/*
 * Extends CpUtilRate to draw its rate as an Image fill and to publish each change as a
 * CpProgressEvent. Every recomputed rate raises a Progress event with the rate and the value. A
 * rate of exactly 1 raises a Complete event right after it. The Image is bound in Awake, so the
 * rate should not change before Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {

    public class CpProgressBar : CpUtilRate {
        #region プログレスイベント
        /// <summary>
        /// Read-only snapshot of one change: its kind, the rate and the raw Value.
        /// </summary>
        public class CpProgressEvent {
            public enum CpEventType {
                Progress,
                Complete
            }
            public CpProgressEvent( CpEventType event_type, double rate, double value ) {
                this.EventType = event_type;
                this.Rate = rate;
                this.Value = value;
            }
            public CpEventType EventType { get; private set; }
            public double Rate { get; private set; }
            public double Value { get; private set; }
        }
        #endregion
        #region クラス
        private class Components : ITransformToClassBinder {
            public Image bar_forground_var = null;
        }
        #endregion

        public delegate void ProgressEvent(object sender, CpProgressEvent progress_event);

        public event ProgressEvent OnProgressEvent;
        private readonly Components ui_ = new Components();

        private void Awake() {
            this.ui_.Bind( this.transform );
        }

        protected override void OnChangedValueRate(float value_rate) {
            var image = this.ui_.bar_forground_var.GetComponent<Image>();
            // Image keeps fillAmount between 0 and 1, so a rate outside that range shows as an
            // empty or a full bar.
            image.fillAmount = this.ValueRate;

            if( this.OnProgressEvent != null) this.OnProgressEvent( this, new CpProgressEvent( CpProgressEvent.CpEventType.Progress, ValueRate, Value ) );

            // Exact comparison: a rate of 1.5 on an unclamped bar raises only Progress.
            if( value_rate == 1) {
                if( this.OnProgressEvent != null ) this.OnProgressEvent( this, new CpProgressEvent( CpProgressEvent.CpEventType.Complete, ValueRate, Value ) );
            }
        }
    }
}
