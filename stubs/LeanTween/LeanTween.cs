// Stand-in for LeanTween as UnitEnemySkill calls it: LeanTween.move slides an object in a straight
// line from where it is to a world position over game time; LeanTween.cancel stops the object's
// moves where they are. A hidden object runs the moves each frame.
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
	public static void move(GameObject gameObject, Vector3 to, float time)
	{
		LeanTweenRunner.moves.Add(new LeanTweenRunner.Move { target = gameObject, from = gameObject.transform.position, to = to, time = time });
		LeanTweenRunner.Ensure();
	}

	public static void cancel(GameObject gameObject)
	{
		LeanTweenRunner.moves.RemoveAll(m => m.target == gameObject);
	}
}

class LeanTweenRunner : MonoBehaviour
{
	internal class Move
	{
		internal GameObject target;
		internal Vector3 from;
		internal Vector3 to;
		internal float time;
		internal float elapsed;
	}

	internal static readonly List<Move> moves = new List<Move>();
	static LeanTweenRunner runner;

	internal static void Ensure()
	{
		if(runner != null)
			return;
		var go = new GameObject("LeanTween");
		DontDestroyOnLoad(go);
		runner = go.AddComponent<LeanTweenRunner>();
	}

	void Update()
	{
		foreach(Move m in moves.ToArray())
		{
			if(m.target == null)
			{
				moves.Remove(m);
				continue;
			}
			m.elapsed += Time.deltaTime;
			float f = m.time > 0f ? m.elapsed / m.time : 1f;
			m.target.transform.position = Vector3.Lerp(m.from, m.to, f);
			if(f >= 1f)
				moves.Remove(m);
		}
	}

	void OnDestroy()
	{
		moves.Clear();
	}
}
