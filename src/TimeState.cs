/*
 * Fixed-rate timed state: OnActivate resets both clocks and runs the init callback, and Tick fires
 * the step callback at the given rate until the duration passes, then fires the end callback on
 * every later tick.
 */
using UnityEngine;
using System;

public class TimeState : hfsm.State
{
	private float timeStep;
	private float duration;
	private float timer;
	private float elapsedTime;

	private System.Action<TimeState> initAction;
	private System.Action<TimeState> timeAction;
	private System.Action<TimeState> endAction;

	public TimeState(string id, float fps, float duration) : base(id)
	{
		this.timeStep = 1f / fps;
		this.duration = duration;
	}

	public float StepDT
	{
		get { return this.timer; }
	}

	public float ElapsedTime
	{
		get { return this.elapsedTime; }
	}

	public override void OnActivate()
	{
		base.OnActivate();
		this.timer = 0;
		this.elapsedTime = 0;
		if (this.initAction != null) {
			this.initAction(this);
		}
	}

	public override void Tick(float dt)
	{
		if(this.elapsedTime < this.duration)
		{
			this.timer += dt;

			if(this.timeStep < this.timer)
			{
				// Adds the whole accumulated time, so StepDT as seen by the step callback is the
				// full gap; for example, a step of 0.1 with a timer of 0.25 adds 0.25.
				this.elapsedTime += this.timer;

				if(this.timeAction != null)
				{
					this.timeAction(this);
				}

				// Keeps only the remainder, which is 0.05 in that example.
				this.timer %= this.timeStep;
			}
		}
		else
		{
			if(this.endAction != null)
			{
				this.endAction(this);
			}
		}
	}

	public void SetActions(System.Action<TimeState> initAction, System.Action<TimeState> timeAction, System.Action<TimeState> endAction)
	{
		this.initAction = initAction;
		this.timeAction = timeAction;
		this.endAction = endAction;
	}
}
