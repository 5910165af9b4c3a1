/* Stand-in for the Windows kernel32.dll calls LoadLibrary, GetProcAddress and FreeLibrary, over
 * dlopen, dlsym and dlclose. Names arrive as 8-bit strings. */
#include <dlfcn.h>

void *LoadLibrary(const char *path) { return dlopen(path, RTLD_NOW | RTLD_LOCAL); }

void *GetProcAddress(void *module, const char *name) { return module ? dlsym(module, name) : 0; }

int FreeLibrary(void *module) { return module && dlclose(module) == 0; }
