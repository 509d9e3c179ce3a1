// Stand-in for Unity's event system (UnityEngine.EventSystems), written for this build (no
// renderer, no input module or raycasts); not Unity's code. EventSystem keeps the selection and
// sends OnDeselect/OnSelect; ExecuteEvents sends an event to the components of one object, which
// is how the host clicks and drags like a user.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class BaseEventData
	{
		protected EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}
	}

	public class PointerEventData : BaseEventData
	{
		/// <summary>Pointer movement since the last drag event, in canvas units.</summary>
		public Vector2 delta;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();

		GameObject selected;
		bool selecting;

		/// <summary>The enabled event system (the first enabled one when there are several).</summary>
		public static EventSystem current
		{
			get { return systems.Count > 0 ? systems[0] : null; }
			set
			{
				systems.Remove(value);
				if (value != null)
				{
					systems.Insert(0, value);
				}
			}
		}

		public GameObject currentSelectedGameObject
		{
			get { return selected; }
		}

		public bool alreadySelecting
		{
			get { return selecting; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			systems.Add(this);
		}

		protected override void OnDisable()
		{
			systems.Remove(this);
			base.OnDisable();
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		/// <summary>
		/// Sends OnDeselect to the old selection's handlers, then OnSelect to the new one's. A
		/// selection made from inside one of those calls is refused, as Unity does.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (selecting)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			if (selected == this.selected)
			{
				return;
			}
			selecting = true;
			ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
			this.selected = selected;
			ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
			selecting = false;
		}
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerClickHandler> pointerClickHandler
		{
			get { return (h, d) => h.OnPointerClick((PointerEventData)d); }
		}

		public static EventFunction<ISelectHandler> selectHandler
		{
			get { return (h, d) => h.OnSelect(d); }
		}

		public static EventFunction<IDeselectHandler> deselectHandler
		{
			get { return (h, d) => h.OnDeselect(d); }
		}

		public static EventFunction<IBeginDragHandler> beginDragHandler
		{
			get { return (h, d) => h.OnBeginDrag((PointerEventData)d); }
		}

		public static EventFunction<IDragHandler> dragHandler
		{
			get { return (h, d) => h.OnDrag((PointerEventData)d); }
		}

		public static EventFunction<IEndDragHandler> endDragHandler
		{
			get { return (h, d) => h.OnEndDrag((PointerEventData)d); }
		}

		/// <summary>
		/// Calls functor on each component of target that implements T, skipping disabled
		/// behaviours; an inactive or missing target gets nothing. Returns whether any was called.
		/// An exception thrown by a handler is logged, as Unity logs it, and the call goes on.
		/// </summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy)
			{
				return false;
			}
			bool handled = false;
			foreach (T handler in target.GetComponents<T>())
			{
				Behaviour behaviour = handler as Behaviour;
				if (behaviour != null && !behaviour.isActiveAndEnabled)
				{
					continue;
				}
				// As Unity does, an exception in one handler is logged and the others still run.
				try
				{
					functor(handler, eventData);
				}
				catch (System.Exception e)
				{
					Engine.LogException(e);
				}
				handled = true;
			}
			return handled;
		}
	}
}
