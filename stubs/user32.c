/*
 * Stand-in for user32.dll, built into libuser32.so, with the four functions of the capture
 * frame's finder. Windows are X windows of the X server of $DISPLAY. SetCapture and
 * ReleaseCapture give and take the mouse the way Mono's Windows Forms does itself, through its
 * internal XplatUI.GrabWindow and XplatUI.UngrabWindow, called with the embedding API that the
 * mono executable exports.
 */
#include <X11/Xlib.h>

void *mono_assembly_name_new(const char *name);
void *mono_assembly_loaded(void *name);
void *mono_assembly_get_image(void *assembly);
void *mono_class_from_name(void *image, const char *name_space, const char *name);
void *mono_class_get_method_from_name(void *klass, const char *name, int param_count);
void *mono_runtime_invoke(void *method, void *obj, void **params, void **exc);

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

/* Calls the static method of System.Windows.Forms.XplatUI with one or two window handles. */
static void call_xplatui(const char *name, int count, Window first, Window second)
{
	void *assembly = mono_assembly_loaded(mono_assembly_name_new("System.Windows.Forms"));
	void *xplatui = mono_class_from_name(mono_assembly_get_image(assembly), "System.Windows.Forms", "XplatUI");
	void *params[] = { &first, &second };

	mono_runtime_invoke(mono_class_get_method_from_name(xplatui, name, count), NULL, params, NULL);
}

Window SetCapture(Window window)
{
	Window before = captured;
	captured = window;
	call_xplatui("GrabWindow", 2, window, 0);
	return before;
}

int ReleaseCapture(void)
{
	call_xplatui("UngrabWindow", 1, captured, 0);
	captured = 0;
	return 1;
}
