/* Stand-in for the few user32.dll window functions the add-in calls, for running and
 * testing the add-in here (Linux, Mono). Mono resolves DllImport("user32.dll") to
 * libuser32.so beside the program.
 *
 * It keeps its own table of "windows": the Outlook stand-in registers its explorer and
 * item windows (and the child windows the add-in looks for) with CreateWindowEx, renames
 * them with SetWindowText and removes them with DestroyWindow. The query functions
 * answer from that table only. HideCaret/ShowCaret get Mono's own window handles,
 * which are not in the table, and just report success.
 *
 * Strings are char* in UTF-8 (what Mono passes for CharSet.Ansi and, off Windows, for
 * CharSet.Auto); the ...W variants take UTF-16 for CharSet.Unicode declarations. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

typedef intptr_t HWND;
typedef int (*WNDENUMPROC)(HWND hwnd, int lParam);
typedef struct { int Left, Top, Right, Bottom; } RECT;

typedef struct {
    HWND hwnd, parent;
    char *cls, *text;
    int id, style, exstyle, x, y, w, h;
} Win;

static Win *wins;
static int nwins, capwins;
/* Handles fit in 32 bits (as real ones do) and sit above the X11 window ids Mono uses. */
static HWND next_handle = 0x7E570000;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static char *dupstr(const char *s) { return strdup(s ? s : ""); }

static Win *find(HWND h) {
    for (int i = 0; i < nwins; i++)
        if (wins[i].hwnd == h) return &wins[i];
    return NULL;
}

/* UTF-16 -> UTF-8 (malloc'd); NULL stays NULL. */
static char *from_utf16(const uint16_t *s) {
    if (!s) return NULL;
    size_t n = 0;
    while (s[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
            *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F);
            *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F);
        } else if (c >= 0x800) {
            *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F);
        } else if (c >= 0x80) {
            *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F);
        } else *p++ = (char)c;
    }
    *p = 0;
    return out;
}

/* UTF-8 -> UTF-16 into buf of size chars; returns chars written (without the NUL). */
static int to_utf16(const char *s, uint16_t *buf, int size) {
    int n = 0;
    if (size <= 0) return 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p && n < size - 1) {
        uint32_t c = *p++;
        if (c >= 0xF0) { c = ((c & 7) << 18) | ((p[0] & 0x3F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F); p += 3; }
        else if (c >= 0xE0) { c = ((c & 15) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F); p += 2; }
        else if (c >= 0xC0) { c = ((c & 31) << 6) | (p[0] & 0x3F); p += 1; }
        if (c >= 0x10000) {
            if (n + 2 > size - 1) break;
            c -= 0x10000;
            buf[n++] = 0xD800 | (c >> 10);
            buf[n++] = 0xDC00 | (c & 0x3FF);
        } else buf[n++] = (uint16_t)c;
    }
    buf[n] = 0;
    return n;
}

/* ---- registering windows (called by the Outlook stand-in) ---- */

HWND CreateWindowEx(int exStyle, const char *className, const char *windowName, int style,
                    int x, int y, int width, int height, HWND parent, intptr_t hMenu,
                    intptr_t hInstance, intptr_t lpParam) {
    (void)hInstance; (void)lpParam;
    pthread_mutex_lock(&lock);
    if (nwins == capwins) {
        capwins = capwins ? capwins * 2 : 16;
        wins = realloc(wins, capwins * sizeof(Win));
    }
    Win *w = &wins[nwins++];
    w->hwnd = next_handle;
    next_handle += 4;
    w->parent = parent;
    w->cls = dupstr(className);
    w->text = dupstr(windowName);
    w->id = (int)hMenu;
    w->style = style; w->exstyle = exStyle;
    w->x = x; w->y = y; w->w = width; w->h = height;
    HWND h = w->hwnd;
    pthread_mutex_unlock(&lock);
    return h;
}

/* Destroys the window and its descendants, as Win32 does. */
static int destroy_locked(HWND h) {
    Win *w = find(h);
    if (!w) return 0;
    for (int i = 0; i < nwins; i++)
        if (wins[i].parent == h) { destroy_locked(wins[i].hwnd); i = -1; }
    w = find(h);
    free(w->cls); free(w->text);
    *w = wins[--nwins];
    return 1;
}

int DestroyWindow(HWND h) {
    pthread_mutex_lock(&lock);
    int r = destroy_locked(h);
    pthread_mutex_unlock(&lock);
    return r;
}

int SetWindowText(HWND h, const char *text) {
    pthread_mutex_lock(&lock);
    Win *w = find(h);
    if (w) { free(w->text); w->text = dupstr(text); }
    pthread_mutex_unlock(&lock);
    return w != NULL;
}

int MoveWindow(HWND h, int x, int y, int width, int height, int repaint) {
    (void)repaint;
    pthread_mutex_lock(&lock);
    Win *w = find(h);
    if (w) { w->x = x; w->y = y; w->w = width; w->h = height; }
    pthread_mutex_unlock(&lock);
    return w != NULL;
}

/* ---- what the add-in calls ---- */

long HideCaret(intptr_t h) { (void)h; return 1; }
long ShowCaret(intptr_t h) { (void)h; return 1; }

static int is_descendant_locked(HWND h, HWND ancestor) {
    Win *w = find(h);
    while (w && w->parent) {
        if (w->parent == ancestor) return 1;
        w = find(w->parent);
    }
    return 0;
}

/* Calls proc for every descendant of parent (for parent 0: every top-level window) until
 * proc returns 0. The list is taken first, so proc may call back into this library. */
int EnumChildWindows(HWND parent, WNDENUMPROC proc, int lParam) {
    pthread_mutex_lock(&lock);
    HWND *list = malloc((nwins + 1) * sizeof(HWND));
    int n = 0;
    for (int i = 0; i < nwins; i++)
        if (parent ? is_descendant_locked(wins[i].hwnd, parent) : wins[i].parent == 0)
            list[n++] = wins[i].hwnd;
    pthread_mutex_unlock(&lock);
    int r = 0;
    for (int i = 0; i < n; i++) {
        r = 1;
        if (!proc(list[i], lParam)) break;
    }
    free(list);
    return r;
}

static int copy_out(const char *s, char *buf, int size) {
    if (!buf || size <= 0) return 0;
    int n = (int)strlen(s);
    if (n > size - 1) {
        n = size - 1;
        while (n > 0 && ((unsigned char)s[n] & 0xC0) == 0x80) n--; /* don't cut a UTF-8 char */
    }
    memcpy(buf, s, n);
    buf[n] = 0;
    return n;
}

int GetWindowText(HWND h, char *buf, int size) {
    pthread_mutex_lock(&lock);
    Win *w = find(h);
    int r = w ? copy_out(w->text, buf, size) : (buf && size > 0 ? (buf[0] = 0) : 0);
    pthread_mutex_unlock(&lock);
    return r;
}

int GetClassName(HWND h, char *buf, int size) {
    pthread_mutex_lock(&lock);
    Win *w = find(h);
    int r = w ? copy_out(w->cls, buf, size) : (buf && size > 0 ? (buf[0] = 0) : 0);
    pthread_mutex_unlock(&lock);
    return r;
}

int GetWindowRect(HWND h, RECT *r) {
    pthread_mutex_lock(&lock);
    Win *w = find(h);
    if (w && r) {
        int x = w->x, y = w->y;
        for (Win *p = find(w->parent); p; p = find(p->parent)) { x += p->x; y += p->y; }
        r->Left = x; r->Top = y; r->Right = x + w->w; r->Bottom = y + w->h;
    }
    pthread_mutex_unlock(&lock);
    return w != NULL;
}

/* nIndex: -12 GWL_ID (child id), -16 GWL_STYLE, -20 GWL_EXSTYLE. */
int GetWindowLong(HWND h, int nIndex) {
    pthread_mutex_lock(&lock);
    Win *w = find(h);
    int r = 0;
    if (w) r = nIndex == -12 ? w->id : nIndex == -16 ? w->style : nIndex == -20 ? w->exstyle : 0;
    pthread_mutex_unlock(&lock);
    return r;
}
intptr_t GetWindowLongPtr(HWND h, int nIndex) { return GetWindowLong(h, nIndex); }

HWND GetParent(HWND h) {
    pthread_mutex_lock(&lock);
    Win *w = find(h);
    HWND r = w ? w->parent : 0;
    pthread_mutex_unlock(&lock);
    return r;
}

int IsWindow(HWND h) {
    pthread_mutex_lock(&lock);
    int r = find(h) != NULL;
    pthread_mutex_unlock(&lock);
    return r;
}

/* Top-level window by class and/or caption; a NULL class or caption matches any. */
HWND FindWindow(const char *className, const char *windowName) {
    pthread_mutex_lock(&lock);
    HWND r = 0;
    for (int i = 0; i < nwins && !r; i++) {
        Win *w = &wins[i];
        if (w->parent == 0 && (!className || strcmp(className, w->cls) == 0)
                           && (!windowName || strcmp(windowName, w->text) == 0))
            r = w->hwnd;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* ---- ANSI (A) and UTF-16 (W) names, for declarations that ask for them ---- */

#define ALIAS(name, target) __typeof__(target) name __attribute__((alias(#target)))
ALIAS(CreateWindowExA, CreateWindowEx);
ALIAS(SetWindowTextA, SetWindowText);
ALIAS(GetWindowTextA, GetWindowText);
ALIAS(GetClassNameA, GetClassName);
ALIAS(GetWindowLongA, GetWindowLong);
ALIAS(GetWindowLongPtrA, GetWindowLongPtr);
ALIAS(FindWindowA, FindWindow);
ALIAS(GetWindowLongW, GetWindowLong);
ALIAS(GetWindowLongPtrW, GetWindowLongPtr);

HWND FindWindowW(const uint16_t *className, const uint16_t *windowName) {
    char *c = from_utf16(className), *t = from_utf16(windowName);
    HWND r = FindWindow(c, t);
    free(c); free(t);
    return r;
}

int SetWindowTextW(HWND h, const uint16_t *text) {
    char *t = from_utf16(text);
    int r = SetWindowText(h, t);
    free(t);
    return r;
}

int GetWindowTextW(HWND h, uint16_t *buf, int size) {
    pthread_mutex_lock(&lock);
    Win *w = find(h);
    int r = to_utf16(w ? w->text : "", buf, size);
    pthread_mutex_unlock(&lock);
    return r;
}

int GetClassNameW(HWND h, uint16_t *buf, int size) {
    pthread_mutex_lock(&lock);
    Win *w = find(h);
    int r = to_utf16(w ? w->cls : "", buf, size);
    pthread_mutex_unlock(&lock);
    return r;
}
