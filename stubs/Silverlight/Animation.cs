// Stand-in of the Silverlight runtime (System.Windows.Media.Animation): storyboards and key frames
// keep their values; there is no clock, so Begin only records that the storyboard began.
// Not Silverlight's code.
using System.Collections.Generic;
using System.Windows.Markup;

namespace System.Windows
{
    public class PropertyPath
    {
        public PropertyPath(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}

namespace System.Windows.Media.Animation
{
    public enum FillBehavior
    {
        HoldEnd,
        Stop
    }

    public enum ClockState
    {
        Active,
        Filling,
        Stopped
    }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }

        public static KeyTime FromTimeSpan(TimeSpan timeSpan)
        {
            return new KeyTime { TimeSpan = timeSpan };
        }

        public static implicit operator KeyTime(TimeSpan timeSpan)
        {
            return FromTimeSpan(timeSpan);
        }
    }

    public abstract class Timeline : DependencyObject
    {
        public FillBehavior FillBehavior { get; set; }
    }

    public class TimelineCollection : List<Timeline>
    {
    }

    [ContentProperty("Children")]
    public class Storyboard : Timeline
    {
        public static readonly DependencyProperty TargetNameProperty = new DependencyProperty("TargetName", typeof(string), null);
        public static readonly DependencyProperty TargetPropertyProperty = new DependencyProperty("TargetProperty", typeof(PropertyPath), null);
        private ClockState _state = ClockState.Stopped;

        public Storyboard()
        {
            Children = new TimelineCollection();
        }

        public TimelineCollection Children { get; private set; }

        /// <summary>
        /// In this stub Begin only sets the state to Active: nothing is animated, and
        /// GetCurrentState stays Active from then on. In Silverlight the storyboard drives its
        /// children's target properties over time and later reports Filling or Stopped.
        /// </summary>
        public void Begin()
        {
            _state = ClockState.Active;
        }

        public ClockState GetCurrentState()
        {
            return _state;
        }
    }

    public class SplineDoubleKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
        public double Value { get; set; }
    }

    public class DiscreteObjectKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
        public object Value { get; set; }
    }

    [ContentProperty("KeyFrames")]
    public class DoubleAnimationUsingKeyFrames : Timeline
    {
        public DoubleAnimationUsingKeyFrames()
        {
            KeyFrames = new List<SplineDoubleKeyFrame>();
        }

        public List<SplineDoubleKeyFrame> KeyFrames { get; private set; }
    }

    [ContentProperty("KeyFrames")]
    public class ObjectAnimationUsingKeyFrames : Timeline
    {
        public ObjectAnimationUsingKeyFrames()
        {
            KeyFrames = new List<DiscreteObjectKeyFrame>();
        }

        public List<DiscreteObjectKeyFrame> KeyFrames { get; private set; }
    }
}
