/*
 * Gives subclasses a lazily resolved static Instance: the first read finds a scene object of type
 * T, or failing that creates a hidden, unsaved GameObject with T added.
 */
using UnityEngine;

using PelviVio.Shared;

public abstract class Singleton<T> : RetroBehaviour where T : PelviVio.Shared.RetroBehaviour
{
	private static T _Instance;
	
	public static T Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(T)) as T;

				if (_Instance == null)
				{
					var go = new GameObject(string.Format("Singleton ({0})", typeof(T)));
					go.hideFlags = HideFlags.HideAndDontSave;
					_Instance = go.AddComponent<T>();
				}
			}

			return _Instance;
		}
	}
}
