using UnityEngine;

public delegate bool StateDelegate();

/// <summary>
/// Runs enter, then run, then exit. Each delegate returns true when its phase is done.
/// </summary>
public class StateMachine
{
    private State state;
    private StateDelegate enter;
    private StateDelegate run;
    private StateDelegate exit;
    private StateDelegate currentStateMethod;

    private enum State
    {
        None,
        Entering,
        Running,
        Exiting
    }

    public void ChangeState(StateDelegate enter, StateDelegate run, StateDelegate exit)
    {
        // If a state is active and has an exit, the new delegates are stored and the old state is
        // sent to exiting first. Without an exit the new state enters at once.
        bool wasRunning = (currentStateMethod != null && this.exit != null);
        if (wasRunning)
        {
            // This must happen before the fields are overwritten, so that the old exit runs, not
            // the new one.
            SwitchCurrentState(State.Exiting);
        }

        this.enter = enter;
        this.run = run;
        this.exit = exit;
        if (!wasRunning)
        {
            SwitchCurrentState(State.Entering); 
        }
    }
    /// <summary>
    /// Chạy Logic của State hiện tại 
    /// </summary>
    public void Execute()
    {
        if (currentStateMethod == null) return;

        // A false return keeps the same delegate for the next Execute call.
        bool next = currentStateMethod();  
        if (next)
        {
            switch (state)
            {
                case State.None:
                    SwitchCurrentState(State.Entering);
                    break;
                case State.Entering:
                    SwitchCurrentState(State.Running);
                    // Clearing enter lets Exiting fall through to None unless ChangeState stored a
                    // new enter meanwhile.
                    this.enter = null;
                    break;
                case State.Running:
                    SwitchCurrentState(State.Exiting);
                    run = null;
                    break;
                case State.Exiting:
                    // A ChangeState call during an active state leaves enter set, so the new state
                    // starts straight after the old exit.
                    if (enter != null) // Nhảy sang state khác liền ( vd: State máu đầy  ) 
                    {
                        SwitchCurrentState(State.Entering);
                    } // Đã exit trở về Normal 
                    else
                    {
                        SwitchCurrentState(State.None);
                        this.exit = null;
                    }
                    break;

            }
        }
    }
    // Hàm set mới State hiện tại 
    private void SwitchCurrentState(State state)
    {
        this.state = state;
        switch (state)
        {
            case State.None:
                currentStateMethod = null;
                break;
            case State.Entering:
                currentStateMethod = enter;
                break;
            case State.Exiting:
                currentStateMethod = exit;
                break;
            case State.Running:
                currentStateMethod = run;
                break;

        }
    }

}
