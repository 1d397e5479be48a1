/*
 * Observable status of a scaffolding run: execution and outcome flags, start and end times, the
 * output file name and a message. All flags start false, and callers set the rest as the run
 * progresses.
 */
using ElviLor.Web.ViewModel.Base;
using System;

namespace ElviLor.Web.ViewModel.Engine.Scaffolding
{
    [Serializable]
    public class EngineScaffoldResult : BaseVM
    {
        public EngineScaffoldResult()
        {
            IsExecuting = false;
            IsCancelled = false;
            IsError = false;
            IsExecuted = false;
        }

        /// <summary>
        /// Duration is zero unless both dates are set. For example, a start of 12:00:00 and an end
        /// of 12:00:05 give 5 seconds; an unfinished run reads as zero, never null.
        /// </summary>
        public TimeSpan? Duration
        {
            get
            {
                if (StartDate.HasValue)
                {
                    if (EndDate.HasValue)
                    {
                        return TimeSpan.FromTicks((EndDate.Value - StartDate.Value).Ticks);
                    }
                    else
                    {
                        return TimeSpan.Zero;
                    }
                }
                else
                {
                    return TimeSpan.Zero;
                }
            }
        }

        /// <summary>
        /// IsExecuting and IsExecuted are independent properties; nothing here clears one when the
        /// other is set.
        /// </summary>
        public bool IsExecuting { get => Get<bool>(); set => Set(value); }

        public bool IsExecuted { get => Get<bool>(); set => Set(value); }

        public bool IsCancelled { get => Get<bool>(); set => Set(value); }

        public bool IsError { get => Get<bool>(); set => Set(value); }

        public DateTime? StartDate { get => Get<DateTime?>(); set => Set(value); }

        public DateTime? EndDate { get => Get<DateTime?>(); set => Set(value); }

        public string OutputFileName { get => Get<string>(); set => Set(value); }

        public string Message { get => Get<string>(); set => Set(value); }
    }
}
