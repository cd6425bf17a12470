// Stand-in for the UniSWF plug-in's pumpkin.events: only what the game's scripts and the host call.
namespace pumpkin.events
{
	public class CEvent
	{
		public const string ENTER_FRAME = "enterFrame";
		public string type;
		public object currentTarget;
		public CEvent(string type) { this.type = type; }
	}

	public class MouseEvent : CEvent
	{
		public const string MOUSE_DOWN = "mouseDown", MOUSE_ENTER = "mouseEnter", MOUSE_LEAVE = "mouseLeave";
		public MouseEvent(string type) : base(type) { }
	}
}
