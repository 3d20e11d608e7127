using System;
using UnityEngine;

namespace Views
{
	public class BaseScreen
	{
		public dfControl container;
		public Action BackClick;
		protected Main manager;
		protected Routines routines;
		protected string nameSuffix;

		public BaseScreen (string name)
		{
			// A Main must already exist, or the next line throws.
			manager = GameObject.FindObjectOfType<Main> ();
			container = ResourceLoader.Instantiate ("Views/" + name, manager.gameObject, false).GetComponent<dfControl> ();
			container.enabled = false;
			// BaseScreen is not a MonoBehaviour, so coroutines run on this component.
			routines = container.gameObject.AddComponent<Routines> ();
		}

		public virtual void FirstUpdate ()
		{
		}

		public virtual void Update ()
		{
		}

		public virtual void FixedUpdate ()
		{
		}

		public virtual void DeInit ()
		{
		}
	}
}
