///
/// CpProfilerDisplay.cs
///
/// プロファイラ表示クラス
///
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Profiling;
using Debug = UnityEngine.Debug;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// Displays Profiler
	/// </summary>
	[AddComponentMenu("Eleven/Profiler/ProfilerDisplay")]
	[RequireComponent(typeof(CpProfilerFrameEndExecuter)) ]
	public class CpProfilerDisplay : MonoBehaviour
	{
		//
		// MonoBehaviour
		//
		[SerializeField]
		private Text	log_text_;

		[SerializeField]
		private Text	log_text_outline_a;

		[SerializeField]
		private Text	log_text_outline_b;
		
		[SerializeField]
		private double	frame_time_;
		
		[SerializeField]
		private int		max_reset_frame_count_;
		
		/// <summary>
		/// Restarted at the start of Update and read in CalcAndDisplay, which
		/// CpProfilerFrameEndExecuter calls from LateUpdate. It therefore measures the time from
		/// this Update to that LateUpdate, not a whole frame.
		/// </summary>
		private Stopwatch	stopwatch_;

		private double		max_cpu_rate_;
		private double		max_cpu_time_;
		private double		max_memory_;
		private int			frame_count_;
		private float		prev_time_;
		private double		fps_;

		public CpProfilerDisplay ()
		{
		}

		void Reset()
		{
			log_text_				= GetComponent<Text>();
			// This is the time that counts as 100% CPU. With 1/60 s, 8.33 ms of measured time
			// shows as 50%.
			frame_time_				= ( 1.0 / 60.0 );
			// The CPU maxima are cleared whenever Time.frameCount is a multiple of this value, so
			// every 600 frames by default.
			max_reset_frame_count_	= 600;
		}

		void Awake ()
		{
			if( log_text_ == null )
			{
				log_text_ = GetComponent<Text>();
			}

			if( log_text_ == null )
			{
				// テキストがないのでこのコンポーネントだけ無効化する
				enabled = false;
				// Once disabled, Update no longer runs here.
				return;
			}

			stopwatch_ = Stopwatch.StartNew();
		}

		void Update()
		{
			stopwatch_.Reset();
			stopwatch_.Start();

			frame_count_ += 1;

			var current_time = Time.realtimeSinceStartup;
			var delta_time = current_time - prev_time_;

			// FPS is recomputed at most every half second. For example, 31 frames over 0.52 s
			// gives about 59.6. prev_time_ starts at 0, so the first sample spans everything since
			// startup.
			if( delta_time >= 0.5f )
			{
				fps_			= frame_count_/ delta_time;
				frame_count_	= 0;
				prev_time_		= Time.realtimeSinceStartup;
			}
		}

		public void CalcAndDisplay()
		{
			// Only the CPU maxima are reset here; max_memory_ keeps the peak since the component
			// started.
			if( ( Time.frameCount % max_reset_frame_count_ ) == 0 )
			{
				max_cpu_rate_ = 0;
				max_cpu_time_ = 0;
			}

			// Dividing ticks by Stopwatch.Frequency converts the elapsed time to seconds.
			double cpu_time = ( double )stopwatch_.ElapsedTicks / Stopwatch.Frequency;
			double cpu_rate = ( cpu_time / frame_time_ * 100.0 );
			double cpu_time_msec = cpu_time * 1000.0;

			max_cpu_rate_ = Math.Max( cpu_rate, max_cpu_rate_ );
			max_cpu_time_ = Math.Max( cpu_time_msec, max_cpu_time_ );

			double mem = GC.GetTotalMemory( false ) / 1024.0 / 1024.0;
			int gc_count = GC.CollectionCount( 0 );

			max_memory_ = Math.Max( mem, max_memory_ );

			double unity_memory_reserve = Profiler.GetTotalReservedMemory() / 1024.0 / 1024.0;
			double unity_memory_alloc = Profiler.GetTotalAllocatedMemory() / 1024.0 / 1024.0;

			// Placeholders are numbered by argument position, not by line: the second line shows
			// arguments 4 and 5, which are the CPU maxima.
			log_text_.text = string.Format(
				  "CPU {0:000.000} % ({1:0000.000} ms)\n"	+
				  "MAX {4:000.000} % ({5:0000.000} ms)\n"	+
				  "MEM {2:N3} MiB ({3} Count)\n"			+
				  "MAX {6:N3} MiB\n"						+
				  "UNI {7:000.000} / {8:000.000} MiB(A/R)\n"+
				  "FPS {9:00.000}",
				cpu_rate, cpu_time_msec, mem, gc_count,
				max_cpu_rate_, max_cpu_time_, max_memory_, 
				unity_memory_alloc, unity_memory_reserve, fps_ );
			// The two outline texts receive the same string, so all three Text components show
			// identical content.
			log_text_outline_a.text = log_text_.text;
			log_text_outline_b.text = log_text_.text;
		}
	}
}
