/* Stand-in for Windows' user32.dll, so that KeyboardListener runs under Mono on Linux: a chain of
   low-level keyboard hooks, the key state and ToAscii. DeliverKeyMessage, which tests alone call,
   hands a key message to the chain's first hook, as the system does, and says whether it reached
   the application. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define WH_KEYBOARD_LL 13

typedef int (*HookProc)(int code, intptr_t wParam, intptr_t lParam);

typedef struct
{
    uint32_t vkCode;
    uint32_t scanCode;
    uint32_t flags;
    uint32_t time;
    uintptr_t dwExtraInfo;
} KeyboardHookStruct;

typedef struct Hook
{
    int id;
    HookProc proc;
    struct Hook *next;
} Hook;

static Hook *chain;
static int lastId;
static int reachedApplication;
static unsigned char keys[256];

int SetWindowsHookEx(int idHook, HookProc proc, void *module, int threadId)
{
    if (idHook != WH_KEYBOARD_LL)
        return 0;
    Hook *hook = malloc(sizeof *hook);
    if (hook == NULL)
        return 0;
    hook->id = ++lastId;
    hook->proc = proc;
    hook->next = chain;
    chain = hook;
    return hook->id;
}

int UnhookWindowsHookEx(int id)
{
    for (Hook **at = &chain; *at != NULL; at = &(*at)->next)
    {
        if ((*at)->id == id)
        {
            Hook *gone = *at;
            *at = gone->next;
            free(gone);
            return 1;
        }
    }
    return 0;
}

/* The hook after the one named gets the message; past the last hook, the application does. */
int CallNextHookEx(int id, int code, intptr_t wParam, intptr_t lParam)
{
    Hook *hook = chain;
    while (hook != NULL && hook->id != id)
        hook = hook->next;
    if (hook != NULL && hook->next != NULL)
        return hook->next->proc(code, wParam, lParam);
    reachedApplication = 1;
    return 0;
}

/* The high bit of a key is set while it is down. */
int GetKeyboardState(unsigned char *keyState)
{
    memcpy(keyState, keys, sizeof keys);
    return 1;
}

/* Letters (lower case: Shift and Caps Lock in the key state are not read), digits and space. */
int ToAscii(unsigned virtualKey, unsigned scanCode, const unsigned char *keyState, unsigned short *buffer, unsigned flags)
{
    if (virtualKey >= 'A' && virtualKey <= 'Z')
        *buffer = virtualKey - 'A' + 'a';
    else if ((virtualKey >= '0' && virtualKey <= '9') || virtualKey == ' ')
        *buffer = virtualKey;
    else
        return 0;
    return 1;
}

/* The message reaches the application when the last hook passes it on and the first returns 0;
   the hooks see the key state from before it. */
int DeliverKeyMessage(int code, int message, int virtualKey, int scanCode)
{
    KeyboardHookStruct data = { virtualKey, scanCode, 0, 0, 0 };
    if (chain == NULL)
        return 1;
    reachedApplication = 0;
    int result = chain->proc(code, message, (intptr_t)&data);
    keys[virtualKey & 0xFF] = message & 1 ? 0 : 0x80;
    return reachedApplication && result == 0;
}
