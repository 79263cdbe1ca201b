/*
 * Bundle mouse and keyboard operations as delegates supplied at construction, so consumers
 * capture, release, set the cursor, read positions and test modifiers through whatever functions
 * the creator passed in. The setters are private, so nothing outside the class can replace these
 * delegates afterward.
 */
using System;
using System.Windows;
using System.Windows.Input;
namespace DevExpress.Garsator.Gantt.Native {
	class MouseService {
		public Action<IInputElement, CaptureMode> Capture { get; private set; }
		public Action Release { get; private set; }
		public Action<Cursor> SetCursor { get; private set; }
		public Func<UIElement, Point> GetMousePosition { get; private set; }
		public Func<IInputElement, bool> IsMouseCaptured { get; private set; }
		public MouseService(Action<IInputElement, CaptureMode> captureAction, Action releaseAction, Action<Cursor> setCursor, Func<UIElement, Point> getMousePosition, Func<IInputElement, bool> isMouseCaptured) {
			Capture = captureAction;
			Release = releaseAction;
			SetCursor = setCursor;
			GetMousePosition = getMousePosition;
			IsMouseCaptured = isMouseCaptured;
		}
	}
	class KeyboardService {
		public Func<ModifierKeys, bool> HasModifier { get; private set; }
		public KeyboardService(Func<ModifierKeys, bool> hasModifier) {
			HasModifier = hasModifier;
		}
	}
}
