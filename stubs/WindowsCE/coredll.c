/* Stand-in for the handheld's Windows CE OS (coredll.dll and toolhelp.dll) under Mono on Linux,
 * with only the calls RecoveryMonitor imports. The process snapshot and module names come from
 * /proc; TerminateProcess is kill(). KernelIoControl records the OS flash and the reboot in the
 * file named by $CESTUB_LOG (default: cestub.log in the working folder); the reboot then ends
 * the calling process, as a reboot would. Built as libcoredll.so and libtoolhelp.so beside
 * RecoveryMonitor.exe, where Mono looks for coredll.dll and toolhelp.dll. */
#include <dirent.h>
#include <signal.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define IOCTL_HAL_REBOOT 0x0101003C
#define IOCTL_OEM_UPDATE_OS 0x01012000 /* the OEM's flash call: in = the image path */

typedef struct {
    uint32_t dwSize, cntUsage, th32ProcessID, th32DefaultHeapID, th32ModuleID, cntThreads,
        th32ParentProcessID;
    int32_t pcPriClassBase;
    uint32_t dwFlags;
    uint16_t szExeFile[260];
    uint32_t th32MemoryBase, th32AccessKey;
} PROCESSENTRY;

typedef struct { int count, next; uint32_t pids[]; } Snapshot;

void *CreateToolhelp32Snapshot(uint32_t flags, uint32_t pid)
{
    DIR *proc = opendir("/proc");
    if (!proc) return (void *)-1;
    int cap = 256;
    Snapshot *s = malloc(sizeof *s + cap * sizeof(uint32_t));
    s->count = s->next = 0;
    struct dirent *e;
    while ((e = readdir(proc))) {
        char *end;
        unsigned long id = strtoul(e->d_name, &end, 10);
        if (*end || end == e->d_name) continue;
        if (s->count == cap) s = realloc(s, sizeof *s + (cap *= 2) * sizeof(uint32_t));
        s->pids[s->count++] = id;
    }
    closedir(proc);
    return s;
}

int Process32Next(Snapshot *s, PROCESSENTRY *pe)
{
    if (pe->dwSize < sizeof *pe || s->next >= s->count) return 0;
    memset(&pe->cntUsage, 0, sizeof *pe - sizeof pe->dwSize);
    pe->th32ProcessID = s->pids[s->next++];
    return 1;
}

int Process32First(Snapshot *s, PROCESSENTRY *pe)
{
    s->next = 0;
    return Process32Next(s, pe);
}

int CloseToolhelp32Snapshot(Snapshot *s)
{
    free(s);
    return 1;
}

/* The handle is a process id (none: the caller); its module is the process's executable. */
uint32_t GetModuleFileNameW(void *h, uint16_t *buf, uint32_t size)
{
    char link[64], path[4096];
    snprintf(link, sizeof link, "/proc/%ld/exe", h ? (long)(intptr_t)h : (long)getpid());
    ssize_t n = readlink(link, path, sizeof path - 1);
    uint32_t j = 0;
    for (ssize_t i = 0; i < n && j + 1 < size;) { /* UTF-8 to UTF-16 (one unit per char) */
        unsigned c = (unsigned char)path[i++];
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        for (c &= 0x7F >> more; more-- && i < n; i++) c = c << 6 | (path[i] & 0x3F);
        buf[j++] = c > 0xFFFF ? '?' : c;
    }
    if (size) buf[j] = 0;
    return j;
}

int TerminateProcess(void *h, uint32_t exitCode)
{
    return kill((pid_t)(intptr_t)h, SIGKILL) == 0;
}

static void record(const char *format, ...)
{
    const char *name = getenv("CESTUB_LOG");
    FILE *f = fopen(name ? name : "cestub.log", "a");
    if (!f) return;
    va_list args;
    va_start(args, format);
    vfprintf(f, format, args);
    va_end(args);
    fclose(f);
}

int KernelIoControl(uint32_t code, const uint16_t *in, uint32_t inSize, void *out, uint32_t outSize,
                    uint32_t *returned)
{
    if (returned) *returned = 0;
    if (code == IOCTL_HAL_REBOOT) {
        record("reboot\n");
        _exit(0);
    }
    if (code != IOCTL_OEM_UPDATE_OS || !in) return 0;
    char path[4096];
    size_t j = 0;
    for (; *in && j + 4 < sizeof path; in++) { /* UTF-16 (BMP) to UTF-8 */
        unsigned c = *in;
        if (c < 0x80) path[j++] = c;
        else if (c < 0x800) path[j++] = 0xC0 | c >> 6, path[j++] = 0x80 | (c & 0x3F);
        else path[j++] = 0xE0 | c >> 12, path[j++] = 0x80 | (c >> 6 & 0x3F), path[j++] = 0x80 | (c & 0x3F);
    }
    path[j] = 0;
    FILE *image = fopen(path, "rb");
    if (!image) return 0;
    char block[65536];
    long bytes = 0;
    size_t n;
    while ((n = fread(block, 1, sizeof block, image)) > 0) bytes += n;
    fclose(image);
    record("flash %s %ld\n", path, bytes);
    return 1;
}
