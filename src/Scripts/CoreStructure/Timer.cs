using UnityEngine;

/// <summary>
/// A simple timer class for keeping track of time
/// </summary>
[System.Serializable]
public class Timer
{
    #region Variables
    private float currentTime;
    [SerializeField] private float totalTime;
    [SerializeField] private float minTotalTime;
    [SerializeField] private float maxTotalTime;

    //Constructors for easier and more options creating a timer
    public Timer()
    {
        Initialize(0);
    }

    public Timer(float time)
    {
        Initialize(time);
    }

    public Timer(float minTime, float maxTime)
    {
        Initialize(minTime, maxTime);
    }

    //Flag if we should use Time.deltaTime or Time.unscaledDeltaTime when updating
    public bool useUnscaledTime = false;

    //Flag if we should allow the time to overflow when updating timer.
    public bool allowOverflow = false;
    #endregion

    #region Accessors/Mutators
    //Listeners invoked when the timer finishes
    public event System.Action TimerFinished;

    //Getter for getting the current time of the timer
    public float CurrentTime
    {
        get
        {
            return this.currentTime;
        }
    }

    //Getter for getting the total time length of the timer
    public float TotalTime
    {
        get
        {
            return this.totalTime;
        }
    }

    //Getter/Setter for getting/setting elapsed time
    public float ElapsedTime
    {
        get
        {
            return currentTime;
        }
        set
        {
            if (value >= totalTime)
            {
                // The finished check must come before the assignment, and listeners run while
                // currentTime still holds the old value.
                if (IsFinished == false) OnTimerFinished();
                currentTime = totalTime;
            }
            else if (value < 0)
            {
                currentTime = 0;
            }
            else
            {
                currentTime = value;
            }
        }
    }

    //Getter/Setter for getting/setting the remaining time
    public float RemainingTime
    {
        get
        {
            return totalTime - currentTime;
        }
        set
        {
            if (value > totalTime)
            {
                currentTime = 0;
            }
            else if (value <= 0)
            {
                if (IsFinished == false) OnTimerFinished();
                currentTime = totalTime;
            }
            else
            {
                currentTime = totalTime - value;
            }
        }
    }

    //Getter/Setter for setting the value in [0,1] range.
    public float Value
    {
        get
        {
            // A zero length reports 0 instead of dividing by zero, and 1.5 of 3 seconds gives 0.5.
            // The clamp covers overflowed or negative time.
            float v = totalTime > 0 ? currentTime / totalTime : 0;
            return Mathf.Clamp(v, 0, 1);
        }
        set
        {
            ElapsedTime = totalTime * Mathf.Clamp(value, 0f, 1f);
        }
    }

    //Getter/Setter for flagging the timer as finished
    //NOTE: Will also do the necessary callbacks to ensure its finished
    public bool IsFinished
    {
        get
        {
            // A zero-length timer counts as finished from the start, so Update never raises
            // TimerFinished for it.
            return currentTime >= totalTime;
        }
        set
        {
            if (value == true)
            {
                if (currentTime < totalTime)
                {
                    currentTime = totalTime;
                    OnTimerFinished();
                }
            }
            else if (currentTime >= totalTime)
            {
                // Setting false on an unfinished timer leaves its progress untouched.
                currentTime = 0;
            }
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Will do the finish callbacks
    /// </summary>
    private void OnTimerFinished()
    {
        if (TimerFinished != null) TimerFinished();
    }

    /// <summary>
    /// Will initialize the timer with the given time
    /// </summary>
    /// <param name="time">The time length of the timer</param>
    private void Initialize(float time)
    {
        Initialize(time, time);
    }

    /// <summary>
    /// Will initialize the timer with the given time range
    /// </summary>
    /// <param name="minTime">The mimumum time of the timer</param>
    /// <param name="maxTime">The maximum time of the timer</param>
    private void Initialize(float minTime, float maxTime)
    {
        //Make sure that the min is not more than the max
        //If it is then just set the min to the max
        if (minTime > maxTime)
        {
            // A reversed range collapses to the max, so 5 and 3 become a fixed length of 3.
            minTime = maxTime;
        }

        currentTime = 0f;
        // The first length is the midpoint, not random: min 2 and max 4 give 3. Only Reset and
        // Refresh draw a random length.
        totalTime = (minTime + maxTime) / 2f;
        minTotalTime = minTime;
        maxTotalTime = maxTime;
    }

    /// <summary>
    /// Update the timer based on the flag useUnscaledTime
    /// </summary>
    /// <returns>Return true if the timer finished</returns>
    public bool Update()
    {
        // Time.deltaTime follows Time.timeScale, while unscaled time keeps running when the game
        // is paused.
        if (useUnscaledTime == false)
        {
            return Update(Time.deltaTime);
        }

        return Update(Time.unscaledDeltaTime);
    }

    /// <summary>
    /// Update the timer with the given elapsed time
    /// </summary>
    /// <param name="time">Elapsed time</param>
    /// <returns>Return true if the timer finished</returns>
    public bool Update(float time)
    {
        // This is captured before the step so the callback fires only on the frame the timer
        // crosses its end. The return value stays true on every later frame.
        bool finished = IsFinished;

        //Update our timer then clamp the value if we arn't allowing overflow
        currentTime += time;
        // Without overflow the time stays in [0, totalTime], so negative steps stop at 0. With
        // overflow the surplus is kept for Refresh to carry over.
        if (allowOverflow == false) currentTime = Mathf.Clamp(currentTime, 0, totalTime);

        //Check if it is finished now
        bool isFinished = IsFinished;

        //If the timer wasnt finished before but is finished now
        if (finished == false && isFinished == true)
        {
            //Do our timer finished callback
            OnTimerFinished();
        }

        //Return if the timer finished
        return isFinished;
    }

    /// <summary>
    /// Will adjust the timer with the given value
    /// NOTE: Can be both positive and negative
    /// NOTE: Can be used to fix/adjust dt time
    /// </summary>
    /// <param name="timeAdjustment">The adjustment in time</param>
    public void Adjust(float timeAdjustment)
    {
        bool wasFinished = IsFinished;

        //Update our timer then clamp the value if we arn't allowing overflow
        currentTime += timeAdjustment;
        if (allowOverflow == false) currentTime = Mathf.Clamp(currentTime, 0, totalTime);

        //If the timer was not finished before but is finished now
        if (!wasFinished && IsFinished)
        {
            //Invoke our listeners
            OnTimerFinished();
        }
    }

    /// <summary>
    /// Immediatly finishes the timer no matter its current state
    /// </summary>
    public void Finish()
    {
        // An already finished timer gets no second callback.
        if (currentTime < totalTime)
        {
            currentTime = totalTime;
            OnTimerFinished();
        }
    }

    /// <summary>
    /// Reset the timer back to its initial state
    /// NOTE: Will Randomize a new time length
    /// </summary>
    public void Reset()
    {
        currentTime = 0;
        totalTime = Random.Range(minTotalTime, maxTotalTime);
    }

    /// <summary>
    /// Reset the timer back to the initial state with the given time length
    /// </summary>
    public void Reset(float time)
    {
        totalTime = time;
        // Min and max both become the given length, so a later Reset() or Refresh() keeps it
        // fixed.
        minTotalTime = time;
        maxTotalTime = time;
        currentTime = 0;
    }

    /// <summary>
    /// Reset the timer back to its default state with the new passed in time range
    /// </summary>
    /// <param name="minTime">New min time</param>
    /// <param name="maxTime">New max time</param>
    public void Reset(float minTime, float maxTime)
    {
        //If the min is more than the max
        if (minTime > maxTime) 
        {
            minTime = maxTime;
        }

        totalTime = Random.Range(minTime, maxTime);
        minTotalTime = minTime;
        maxTotalTime = maxTime;
        currentTime = 0;
    }

    /// <summary>
    /// Refreshes the timer back to zero but keeps how long into the last cycle it was
    /// NOTE: Randomizes the length of the next cycle first and subtracts that length
    /// </summary>
    public void Refresh()
    {
        //Randomize our total time
        totalTime = Random.Range(minTotalTime, maxTotalTime);
        // The new random length is drawn first and then subtracted, unlike Refresh(min, max),
        // which subtracts the old length. At 1.4 with a new length of 1.2, 0.2 carries over.
        currentTime -= totalTime;
        if (currentTime < 0) currentTime = 0;
    }

    /// <summary>
    /// Refreshes the timer back to zero but keeps how long into the last cycle it was
    /// NOTE: Subtracts the new given time and uses it as the new length
    /// </summary>
    public void Refresh(float time)
    {
        // This subtracts the given new length, not the current one: at 1.4 with time 1.0, 0.4
        // carries over.
        currentTime -= time;
        if (currentTime < 0) currentTime = 0;
        totalTime = time;
        minTotalTime = time;
        maxTotalTime = time;
    }

    /// <summary>
    /// Refreshes the timer back to zero but keeps how long into the last cycle it was
    /// Ex, If total time is 1.2 sec and we are at 1.4, subtracts by 1.2 seconds
    /// and leaves us with 0.2 seconds into the next cycle
    /// NOTE: Will only use the minTime and maxTime to randomize the length of the
    /// new cycle
    /// </summary>
    public void Refresh(float minTime, float maxTime)
    {
        //Make sure that the min is not more than the max.
        //If it is, set the min to the max.
        if (minTime > maxTime) minTime = maxTime;

        // The old length is subtracted before the new one is drawn, and any leftover below zero is
        // dropped.
        currentTime -= totalTime;
        if (currentTime < 0) currentTime = 0;
        totalTime = Random.Range(minTime, maxTime);
        minTotalTime = minTime;
        maxTotalTime = maxTime;
    }
    #endregion
}
