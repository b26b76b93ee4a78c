/*
 * Coroutine extensions for Unity's legacy Animation component that drive a clip's AnimationState
 * by hand, so each must be started with StartCoroutine. The first Play moves the named state's
 * normalizedTime by a fixed fraction per rendered frame for a given number of frames, forwards or
 * backwards, sampling the pose each time. The second Play and Reverse have two modes. With
 * useTimeScale false they compute normalizedTime from Time.realtimeSinceStartup, so they keep
 * moving while Time.timeScale is zero. With useTimeScale true they let Unity play the clip and
 * wait its length in game time before calling onComplete(true).
 */
using UnityEngine;
using System.Collections;

// Custom Play animation
internal static class AnimationExtensions  {

	/// <summary>
	/// Each loop pass adds step/frameCount to normalizedTime, samples, then waits one frame. For
	/// example, frameCount 30 and numberOfFrames 10 move the clip forward by 10/30 of its length
	/// over 10 frames. A negative numberOfFrames plays the same count backwards.
	/// </summary>
	public static IEnumerator Play(this Animation animation, string clipName, float numberOfFrames, float frameCount, bool player)
	{
		AnimationState _currState = animation[clipName];
		float counter = 0f;
		int step = 1;
		bool loop = (_currState.wrapMode == WrapMode.Loop) ? true : false;
		
		if(!animation.isPlaying)
		{
			// Speed is zeroed only when nothing is playing yet, so the state does not advance on
			// its own and moves only through the writes below.
			animation[clipName].speed = 0f;
			animation.Play(clipName);
		}
		
		if(numberOfFrames < 0f)
		{
			step = -1;
			numberOfFrames = -numberOfFrames;
		}
		
		while(counter < numberOfFrames)
		{			
			_currState.normalizedTime += ((1f/frameCount) * step);
			
			// Going past the end wraps to the start for a looping clip. Otherwise the time is
			// pinned at 1 and stepping stops early.
			if(_currState.normalizedTime > 1f)
			{
				if(loop)
				{
					_currState.normalizedTime = _currState.normalizedTime - 1f;
				}
				else
				{
					_currState.normalizedTime = 1f;
					break;
				}
			}
			
			// This is the mirror case for backwards stepping: a looping clip wraps to the end, and
			// any other clip stops at 0.
			if(_currState.normalizedTime < 0f)
			{
				if(loop)
				{
					_currState.normalizedTime = 1f + _currState.normalizedTime;
				}
				else
				{
					_currState.normalizedTime = 0f;
					break;
				}
			}			
			
			animation.Sample();
			
			yield return new WaitForEndOfFrame();
			
			counter++;
   		}
		
		// Folds any overrun left after the loop back into the 0..1 range.
		if(_currState.normalizedTime > 1f)
		{
			_currState.normalizedTime = _currState.normalizedTime - 1f;
		}
		
		if(_currState.normalizedTime < 0f)
		{
			_currState.normalizedTime = 1f + _currState.normalizedTime;
		}
		
        yield return null;
    }
	
		
	public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, System.Action<bool> onComplete)
	{
		if(!useTimeScale)
		{
			AnimationState _currState = animation[clipName];
			bool isPlaying = true;
			float _progressTime = 0f;
			float _timeAtLastFrame = 0f;
			float _timeAtCurrentFrame = 0f;
			float deltaTime = 0f;
			
			animation.Play(clipName);
			_timeAtLastFrame = Time.realtimeSinceStartup;
			
			while(isPlaying)
			{
				_timeAtCurrentFrame = Time.realtimeSinceStartup;
				// Real time ignores Time.timeScale, so this branch keeps animating during slow
				// motion or a pause.
				deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
				_timeAtLastFrame = _timeAtCurrentFrame;
				
				_progressTime += deltaTime;
				// Progress is converted to a fraction of the clip. For example, a 2 s clip with
				// 0.5 s elapsed gives normalizedTime 0.25.
				_currState.normalizedTime = _progressTime/_currState.length;
				animation.Sample();
				
				
				// A looping clip restarts at 0 and the loop never exits, so onComplete is reached
				// only for non-looping clips.
				if(_progressTime >= _currState.length)
				{
					if(_currState.wrapMode != WrapMode.Loop)
					{
						isPlaying = false;
					}
					else
						_progressTime = 0f;
				}
				
				yield return new WaitForEndOfFrame();
			}
		
			yield return null;
		
			if(onComplete != null)
				onComplete(true);
		}
		else
		{
			animation.Play(clipName);
			// In game time the clip plays by itself; the callback follows once its length has passed.
			yield return new WaitForSeconds(animation[clipName].length);
			if(onComplete != null)
				onComplete(true);
		}

    }
	
	/// <summary>
	/// Works like the real-time Play, but it maps elapsed time to 1 minus the fraction, so the pose
	/// runs from the clip's end back to its start.
	/// </summary>
	public static IEnumerator Reverse(this Animation animation, string clipName, bool useTimeScale, System.Action<bool> onComplete)
	{
		if(!useTimeScale)
		{
			AnimationState _currState = animation[clipName];
			bool isPlaying = true;
			float _progressTime = 0f;
			float _timeAtLastFrame = 0f;
			float _timeAtCurrentFrame = 0f;
			float deltaTime = 0f;
			
			animation.Play(clipName);
			_timeAtLastFrame = Time.realtimeSinceStartup;
			while(isPlaying)
			{
				_timeAtCurrentFrame = Time.realtimeSinceStartup;
				deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
				_timeAtLastFrame = _timeAtCurrentFrame;
				
				_progressTime += deltaTime;

				// Play, set time, Sample, then Stop each frame. This poses the clip at exactly the
				// computed time without letting it advance by itself in between.
				animation.Play(clipName);
				// For example, a 2 s clip with 0.5 s elapsed gives normalizedTime 0.75.
				_currState.normalizedTime = 1f - _progressTime/_currState.length;
				animation.Sample();
				animation.Stop();
				
				if(_progressTime >= _currState.length)
				{
					if(_currState.wrapMode != WrapMode.Loop)
					{
						isPlaying = false;
					}
					else
						_progressTime = 0f;
				}
				
				yield return new WaitForEndOfFrame();
			}
		
			yield return null;
		
			if(onComplete != null)
				onComplete(true);
		}
		else
		{
			// In game time the clip plays backwards from its end by itself, then the callback follows.
			AnimationState _currState = animation[clipName];
			// Negative speed starting from time 1 makes Unity run the clip backwards. Speed is put
			// back to 1 after the wait so later forward plays are not reversed.
			_currState.speed = -1f;
			_currState.normalizedTime = 1f;
			animation.Play(clipName);
			yield return new WaitForSeconds(_currState.length);
			_currState.speed = 1f;
			if(onComplete != null)
				onComplete(true);
		}
		
	}
}
