// Stand-in for the PlayMaker asset: PlayMakerFSM (here a runner that plays queued actions in order).
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Runs queued actions one after another with Owner = this gameObject: OnEnter; while not finished,
/// OnUpdate once per frame; then OnExit; then the next. An action that finishes in OnEnter lets the
/// next one start at once.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
    private readonly Queue<FsmStateAction> _queue = new Queue<FsmStateAction>();
    private FsmStateAction _current;
    private bool _isAdvancing;

    /// <summary>
    /// True while no action runs and none is queued.
    /// </summary>
    public bool isIdle
    {
        get { return _current == null && _queue.Count == 0; }
    }

    public void Run(FsmStateAction action)
    {
        _queue.Enqueue(action);
        Advance();
    }

    private void Update()
    {
        if (_current == null)
        {
            return;
        }
        if (!_current.Finished)
        {
            _current.OnUpdate();
        }
        Advance();
    }

    /// <summary>Exits the current action once finished and enters queued ones until one keeps running.</summary>
    private void Advance()
    {
        if (_isAdvancing)
        {
            return;
        }
        _isAdvancing = true;
        try
        {
            while (_current == null || _current.Finished)
            {
                if (_current != null)
                {
                    FsmStateAction finished = _current;
                    _current = null;
                    finished.OnExit();
                }
                if (_queue.Count == 0)
                {
                    break;
                }
                _current = _queue.Dequeue();
                _current.Owner = gameObject;
                _current.Finished = false;
                try
                {
                    _current.OnEnter();
                }
                catch
                {
                    // An action that fails to enter is dropped, so the ones after it still run.
                    _current = null;
                    throw;
                }
            }
        }
        finally
        {
            _isAdvancing = false;
        }
    }
}
