/*
 * Stand-in for kernel32.dll's LoadLibrary, GetProcAddress and FreeLibrary (used by DllInvoke),
 * over dlopen, dlsym and dlclose. Mono resolves kernel32.dll imports inside its own process, so
 * this library is loaded there with LD_PRELOAD. A bare file name is looked for in the current
 * folder first, as Windows does.
 */
#include <dlfcn.h>
#include <stddef.h>
#include <stdio.h>
#include <string.h>

void *LoadLibrary(const char *path)
{
    char local[4096];
    void *lib = NULL;
    if (strchr(path, '/') == NULL)
    {
        snprintf(local, sizeof local, "./%s", path);
        lib = dlopen(local, RTLD_NOW);
    }
    return lib != NULL ? lib : dlopen(path, RTLD_NOW);
}

void *GetProcAddress(void *lib, const char *name)
{
    return lib != NULL ? dlsym(lib, name) : NULL;
}

int FreeLibrary(void *lib)
{
    return lib != NULL && dlclose(lib) == 0;
}
