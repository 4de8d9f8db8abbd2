/*
 * Runs a StateMachine whose enter, run and exit steps each finish at once, so the machine advances
 * one step per frame.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    private StateMachine stateMachine = new StateMachine(); 

    void Start()
    {
        stateMachine.ChangeState(EnterState, RunState, ExitState);
    }

    bool EnterState()
    {
        return true; 
    }

    bool RunState()
    {
        return true; 
    }

    bool ExitState()
    {
        return true; 
    }

    void Update()
    {
        stateMachine.Execute(); 
    }
}
