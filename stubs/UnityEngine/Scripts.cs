// Stand-in for Unity's scripts (UnityEngine): MonoBehaviour with Invoke and coroutines, Coroutine, WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awakened, started, isOn;
		[NonSerialized] internal ScriptInfo info;

		// Calls the method by name after `time` seconds of game time.
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { target = this, name = methodName, due = Engine.now + time });
		}
		public void CancelInvoke() { CancelInvoke(null); }
		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(inv =>
			{
				if (inv.target != (object)this || (methodName != null && inv.name != methodName)) return false;
				inv.cancelled = true;
				return true;
			});
		}

		// Runs the routine at once up to its first yield; the frame loop resumes it.
		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			Messages.MethodRef m = Messages.Find(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try { routine = (IEnumerator)m.method.Invoke(this, m.takesArg ? new object[] { value } : null); }
			catch (System.Reflection.TargetInvocationException e) { Messages.LogException(e.InnerException); return null; }
			return Begin(routine, methodName);
		}
		Coroutine Begin(IEnumerator routine, string name)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + gameObject.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = this, name = name };
			co.stack.Push(routine);
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal double waitUntil;
		internal int waitFrame;
		internal bool done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
