/*
 * Stand-in for user32.dll, built into libuser32.so, with the four functions of the capture
 * frame's finder. Windows are X windows of the X server of $DISPLAY.
 */
#include <X11/Xlib.h>

typedef struct { int x, y; } POINT;
typedef struct { int left, top, right, bottom; } RECT;

static Display *display;
static Window captured;

static int ignore_error(Display *d, XErrorEvent *e)
{
	return 0;
}

static Display *open_display(void)
{
	if (!display) {
		display = XOpenDisplay(NULL);
	}
	return display;
}

/* The deepest window at the screen point. */
Window WindowFromPoint(POINT point)
{
	Display *d = open_display();
	Window root, window, child;
	int x, y;

	if (!d) {
		return 0;
	}
	root = window = DefaultRootWindow(d);
	while (XTranslateCoordinates(d, root, window, point.x, point.y, &x, &y, &child) && child != None) {
		window = child;
	}
	return window;
}

/* The window's rectangle in screen coordinates. */
int GetWindowRect(Window window, RECT *rect)
{
	Display *d = open_display();
	XWindowAttributes attributes;
	Window child;
	int ok;

	if (!d) {
		return 0;
	}
	XErrorHandler previous = XSetErrorHandler(ignore_error);
	ok = XGetWindowAttributes(d, window, &attributes)
		&& XTranslateCoordinates(d, window, attributes.root, 0, 0, &rect->left, &rect->top, &child);
	XSync(d, False);
	XSetErrorHandler(previous);
	if (ok) {
		rect->right = rect->left + attributes.width;
		rect->bottom = rect->top + attributes.height;
	}
	return ok;
}

Window SetCapture(Window window)
{
	Window before = captured;
	captured = window;
	return before;
}

int ReleaseCapture(void)
{
	captured = 0;
	return 1;
}
