/* Stand-in for Windows' kernel32.dll, so that KeyboardListener runs under Mono on Linux:
   GetModuleHandle alone, which returns a handle of the running program. */
#include <dlfcn.h>
#include <stddef.h>

void *GetModuleHandle(const char *moduleName)
{
    return dlopen(NULL, RTLD_LAZY);
}
