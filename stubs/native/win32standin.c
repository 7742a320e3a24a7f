/*
 * STAND-IN for Windows: the kernel32, user32, ole32 and oleaut32 calls that FendaLin.Basic
 * declares (src/NativeMethods.cs, src/Internal/NativeConstants.cs), for running the library on
 * Mono here. FendaLin.Basic.dll.config maps those four libraries to this one.
 *
 * LoadLibrary loads the managed stand-in engine (ww10_64.dll, stubs/Engine) into the calling
 * thread's domain through Mono's embedding API and asks it for its entry points. GetProcAddress
 * hands them out in the order NativeLoader binds them; the names it is given are never read.
 * Each entry point is reached through a C forwarder of its own signature, since Mono would hand
 * back the engine's own delegate for a pointer made from one. The window calls go to the
 * engine's IDE window objects. Nothing is drawn.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

/* Mono's embedding API, exported by the mono executable. */
typedef struct _MonoDomain MonoDomain;
typedef struct _MonoAssembly MonoAssembly;
typedef struct _MonoImage MonoImage;
typedef struct _MonoClass MonoClass;
typedef struct _MonoMethod MonoMethod;
typedef struct _MonoObject MonoObject;
extern MonoDomain *mono_domain_get(void);
extern MonoAssembly *mono_domain_assembly_open(MonoDomain *domain, const char *name);
extern MonoImage *mono_assembly_get_image(MonoAssembly *assembly);
extern MonoClass *mono_class_from_name(MonoImage *image, const char *name_space, const char *name);
extern MonoMethod *mono_class_get_method_from_name(MonoClass *klass, const char *name, int param_count);
extern MonoObject *mono_runtime_invoke(MonoMethod *method, void *obj, void **params, MonoObject **exc);
extern void mono_free_bstr(void *bstr);

#define EXPORTS 14
#define ENGINE_MODULE ((void *)0x57A4D000)

/* Filled by the engine's Exports.Bind: the 14 exports, then the window dispatcher. */
static void *table[EXPORTS + 1];
static int bound;
static int nextSlot;
static int persistedErrorMode;

typedef int64_t (*WindowFn)(int fn, void *hwnd, int64_t a, int64_t b, int64_t c, int64_t d, int64_t e);

/* ---- the forwarders, one per export slot ---- */
static int f0(void *secret, void *action, void *platform)
{ return ((int (*)(void *, void *, void *))table[0])(secret, action, platform); }
static int f1(int ifunc, void *password, void *data, void *result)
{ return ((int (*)(int, void *, void *, void *))table[1])(ifunc, password, data, result); }
static int f2(void)
{ return ((int (*)(void))table[2])(); }
static void f3(int mode)
{ ((void (*)(int))table[3])(mode); }
static void *f4(void *secret, void *action, void *platform, void *netUtil)
{ return ((void *(*)(void *, void *, void *, void *))table[4])(secret, action, platform, netUtil); }
static void *f5(int x, int y, int cx, int cy)
{ return ((void *(*)(int, int, int, int))table[5])(x, y, cx, cy); }
static void f6(int create, void *secret, void *action, void *platform, void *large, void *small, void *taskbar, void *netUtil)
{ ((void (*)(int, void *, void *, void *, void *, void *, void *, void *))table[6])(create, secret, action, platform, large, small, taskbar, netUtil); }
static uint32_t f7(int resnum, void *data)
{ return ((uint32_t (*)(int, void *))table[7])(resnum, data); }
static int f8(void *owner, int result)
{ return ((int (*)(void *, int))table[8])(owner, result); }
static void f9(void)
{ ((void (*)(void))table[9])(); }
static int f10(void)
{ return ((int (*)(void))table[10])(); }
static int f11(void *tag, void *data, void *buffer, int max)
{ return ((int (*)(void *, void *, void *, int))table[11])(tag, data, buffer, max); }
static int f12(void *variant)
{ return ((int (*)(void *))table[12])(variant); }
static void f13(void)
{ ((void (*)(void))table[13])(); }

static void *forwarders[EXPORTS] = {
    (void *)f0, (void *)f1, (void *)f2, (void *)f3, (void *)f4, (void *)f5, (void *)f6,
    (void *)f7, (void *)f8, (void *)f9, (void *)f10, (void *)f11, (void *)f12, (void *)f13
};

/* ---- a native IUnknown: the engine passes it as each callback's codeUnit ---- */
typedef struct { void **vtbl; } Unknown;
static int32_t unknownRefs = 1;
static int32_t UnknownQueryInterface(Unknown *self, const uint8_t *iid, void **out)
{
    static const uint8_t iidUnknown[16] = { 0, 0, 0, 0, 0, 0, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46 };
    if (memcmp(iid, iidUnknown, 16) != 0) {
        *out = NULL;
        return (int32_t)0x80004002; /* E_NOINTERFACE */
    }
    *out = self;
    __sync_add_and_fetch(&unknownRefs, 1);
    return 0;
}
static uint32_t UnknownAddRef(Unknown *self) { return (uint32_t)__sync_add_and_fetch(&unknownRefs, 1); }
static uint32_t UnknownRelease(Unknown *self) { return (uint32_t)__sync_sub_and_fetch(&unknownRefs, 1); }
static void *unknownVtbl[3] = { (void *)UnknownQueryInterface, (void *)UnknownAddRef, (void *)UnknownRelease };
static Unknown codeUnit = { unknownVtbl };

/* ---- kernel32 ---- */
int GetVersion(void) { return 0x23F00206; } /* 6.2, build 9200: a version with the high bit clear */

uint32_t SetErrorMode(uint32_t mode)
{
    uint32_t previous = (uint32_t)persistedErrorMode;
    persistedErrorMode = (int)mode;
    return previous;
}

void *LoadLibrary(const char *path)
{
    char *file = strdup(path);
    char *p;
    for (p = file; *p; p++)
        if (*p == '\\')
            *p = '/';
    if (access(file, R_OK) != 0) {
        free(file);
        return NULL;
    }
    if (!bound) {
        MonoAssembly *assembly = mono_domain_assembly_open(mono_domain_get(), file);
        MonoClass *klass = assembly ? mono_class_from_name(mono_assembly_get_image(assembly), "FendaLin.Basic.StandIn", "Exports") : NULL;
        MonoMethod *bind = klass ? mono_class_get_method_from_name(klass, "Bind", 2) : NULL;
        MonoObject *exc = NULL;
        void *tablePtr = table, *unitPtr = &codeUnit;
        void *args[2] = { &tablePtr, &unitPtr };
        if (bind)
            mono_runtime_invoke(bind, NULL, args, &exc);
        if (!bind || exc) {
            free(file);
            return NULL;
        }
        bound = 1;
    }
    free(file);
    nextSlot = 0;
    return ENGINE_MODULE;
}

void *GetProcAddress(void *module, const char *name)
{
    if (module != ENGINE_MODULE || nextSlot >= EXPORTS)
        return NULL;
    return forwarders[nextSlot++];
}

int FreeLibrary(void *module) { return module == ENGINE_MODULE; }

/* ---- ole32 ---- */
void *CoLoadLibrary(const void *name, int autoFree) { return NULL; }

/* ---- oleaut32: VARIANT is vt (16 bits), three reserved words, then the value at 8 ---- */
void VariantInit(void *variant) { memset(variant, 0, 16); }

void VariantClear(void *variant)
{
    uint16_t vt = *(uint16_t *)variant;
    void *value = *(void **)((char *)variant + 8);
    if (vt == 8 && value) /* VT_BSTR */
        mono_free_bstr(value);
    else if ((vt == 9 || vt == 13) && value) /* VT_DISPATCH, VT_UNKNOWN */
        ((uint32_t (*)(void *))(*(void ***)value)[2])(value);
    memset(variant, 0, 16);
}

/* ---- user32: each call goes to the engine's window of that handle ---- */
enum {
    W_DESTROY, W_ENABLE, W_LASTPOPUP, W_GETLONG, W_GETRECT, W_ICONIC, W_ENABLED, W_VISIBLE,
    W_ZOOMED, W_MOVE, W_FOREGROUND, W_SENDA, W_SENDW, W_FOCUS, W_PARENT, W_SETLONG, W_SHOW
};

static int64_t Window(int fn, void *hwnd, int64_t a, int64_t b, int64_t c, int64_t d, int64_t e)
{
    if (!table[EXPORTS])
        return 0;
    return ((WindowFn)table[EXPORTS])(fn, hwnd, a, b, c, d, e);
}

int DestroyWindow(void *hwnd) { return (int)Window(W_DESTROY, hwnd, 0, 0, 0, 0, 0); }
int EnableWindow(void *hwnd, int enable) { return (int)Window(W_ENABLE, hwnd, enable, 0, 0, 0, 0); }
void *GetLastActivePopup(void *hwnd) { return (void *)Window(W_LASTPOPUP, hwnd, 0, 0, 0, 0, 0); }
int GetWindowLong(void *hwnd, int index) { return (int)Window(W_GETLONG, hwnd, index, 0, 0, 0, 0); }
int GetWindowRect(void *hwnd, void *rect) { return (int)Window(W_GETRECT, hwnd, (int64_t)(intptr_t)rect, 0, 0, 0, 0); }
int IsIconic(void *hwnd) { return (int)Window(W_ICONIC, hwnd, 0, 0, 0, 0, 0); }
int IsWindowEnabled(void *hwnd) { return (int)Window(W_ENABLED, hwnd, 0, 0, 0, 0, 0); }
int IsWindowVisible(void *hwnd) { return (int)Window(W_VISIBLE, hwnd, 0, 0, 0, 0, 0); }
int IsZoomed(void *hwnd) { return (int)Window(W_ZOOMED, hwnd, 0, 0, 0, 0, 0); }
int MoveWindow(void *hwnd, int x, int y, int cx, int cy, int repaint) { return (int)Window(W_MOVE, hwnd, x, y, cx, cy, repaint); }
int SetForegroundWindow(void *hwnd) { return (int)Window(W_FOREGROUND, hwnd, 0, 0, 0, 0, 0); }
void *SendMessageA(void *hwnd, int msg, void *wParam, void *lParam)
{ return (void *)Window(W_SENDA, hwnd, msg, (int64_t)(intptr_t)wParam, (int64_t)(intptr_t)lParam, 0, 0); }
void *SendMessageW(void *hwnd, int msg, void *wParam, void *lParam)
{ return (void *)Window(W_SENDW, hwnd, msg, (int64_t)(intptr_t)wParam, (int64_t)(intptr_t)lParam, 0, 0); }
int SetFocus(void *hwnd) { return (int)Window(W_FOCUS, hwnd, 0, 0, 0, 0, 0); }
int SetParent(void *hwnd, void *parent) { return (int)Window(W_PARENT, hwnd, (int64_t)(intptr_t)parent, 0, 0, 0, 0); }
int SetWindowLong(void *hwnd, int index, int value) { return (int)Window(W_SETLONG, hwnd, index, value, 0, 0, 0); }
int ShowWindow(void *hwnd, int show) { return (int)Window(W_SHOW, hwnd, show, 0, 0, 0, 0); }
