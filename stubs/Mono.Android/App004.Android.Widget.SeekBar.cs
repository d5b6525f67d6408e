// Stand-in for Mono.Android (Android.Widget.ProgressBar, SeekBar): the progress value, kept within 0..Max; a seek bar
// reports each change of it (also when a smaller Max clamps it) through ProgressChanged, before the setter returns.
using System;
using Android.Content;

namespace Android.Widget
{
    public partial class ProgressBar
    {
        int _max = 100;
        int _progress;

        public int Max
        {
            get { return _max; }
            set
            {
                _max = Math.Max(0, value);
                if (_progress > _max)
                    SetProgress(_max, false);
            }
        }

        public int Progress
        {
            get { return _progress; }
            set { SetProgress(value, false); }
        }

        internal void SetProgress(int value, bool fromUser)
        {
            value = Math.Min(Math.Max(0, value), _max);
            if (value == _progress)
                return;
            _progress = value;
            OnProgressChanged(fromUser);
        }

        internal virtual void OnProgressChanged(bool fromUser)
        {
        }
    }

    public partial class SeekBar
    {
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        internal override void OnProgressChanged(bool fromUser)
        {
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
        }

        public partial class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            public SeekBar SeekBar { get; }

            public int Progress { get; }

            public bool FromUser { get; }
        }
    }
}
