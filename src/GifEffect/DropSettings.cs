using System;

namespace GifEffect
{   
    /// <summary>
    /// Defines the settings used by the DropEffect effect.
    /// </summary>
    public class DropSettings
    {
	    /// <summary>
	    /// Initializes a new instance of the DropSettings class.
	    /// </summary>
	    /// <param name="fallInitialHeight">Determines the initial height
	    /// that pixels begin 'falling' from before they are displayed.</param>
	    /// <param name="fallDistance">Determines the maximum distance a pixel 
	    /// will 'fall' when it is added to the display area.</param>
	    /// <param name="fallTime">Determines the amount of time pixels are 
	    /// displayed for by the DropEffect effect.</param>
	    public DropSettings(int fallInitialHeight,
		    int fallDistance,
		    TimeSpan fallTime) 
	    {
		    // Values are stored as given, with no range checks. Negative heights or distances and
		    // a zero or negative FallTime are accepted.
		    FallInitialHeight = fallInitialHeight;
		    FallDistance = fallDistance;
		    FallTime = fallTime;
	    }
	    
	    /// <summary>
	    /// Initial height that the pixels begin 'falling'
	    /// from before they are finally displayed.
	    /// </summary>
	    public int FallInitialHeight
	    {
		    get; set;
	    }

	    /// <summary>
	    /// Determines the distance in pixels that each 'fall'
	    /// of a pixel will be.
	    /// </summary>
	    public int FallDistance
	    {
		    // The setters are public, so settings can change after construction, and readers see
		    // the current value.
		    get; set;
	    }

	    /// <summary>
	    /// Determines the duration of the DropEffect effect's animation.
	    /// </summary>
	    public TimeSpan FallTime
	    {
		    get; set;
	    }
    }
}
