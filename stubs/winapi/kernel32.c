/* Stand-in for the kernel32.dll process snapshot functions that TBExec's WinAPIUtil calls
 * (CreateToolhelp32Snapshot, Process32First, Process32Next, CloseHandle), read from /proc.
 * Loaded with LD_PRELOAD: Mono maps kernel32.dll to its own executable, where these are then found. */
#include <ctype.h>
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Field order of WinAPIUtil.LPPROCESSENTRY32 */
typedef struct {
    int dwSize;
    int cntUsage;
    int th32ProcessID;
    void *th32DefaultHeapID;
    int th32ModuleID;
    int cntThreads;
    int th32ParentProcessID;
    int pcPriClassBase;
    int dwFlags;
    char szExeFile[260];
} PROCESSENTRY32;

typedef struct {
    int count;
    int next;
    PROCESSENTRY32 *entries;
} Snapshot;

void *CreateToolhelp32Snapshot(unsigned int flags, unsigned int processId)
{
    DIR *proc = opendir("/proc");
    if (proc == NULL)
        return NULL;
    Snapshot *snapshot = calloc(1, sizeof *snapshot);
    int capacity = 0;
    struct dirent *entry;
    while ((entry = readdir(proc)) != NULL) {
        if (!isdigit((unsigned char)entry->d_name[0]))
            continue;
        char path[300], stat[1024];
        snprintf(path, sizeof path, "/proc/%s/stat", entry->d_name);
        FILE *file = fopen(path, "r");
        if (file == NULL)
            continue;
        size_t length = fread(stat, 1, sizeof stat - 1, file);
        fclose(file);
        stat[length] = '\0';
        /* "pid (name) state ppid ..." */
        char *nameStart = strchr(stat, '('), *nameEnd = strrchr(stat, ')');
        if (nameStart == NULL || nameEnd == NULL)
            continue;
        if (snapshot->count == capacity) {
            capacity = capacity ? capacity * 2 : 128;
            snapshot->entries = realloc(snapshot->entries, capacity * sizeof *snapshot->entries);
        }
        PROCESSENTRY32 *process = &snapshot->entries[snapshot->count++];
        memset(process, 0, sizeof *process);
        process->th32ProcessID = atoi(stat);
        sscanf(nameEnd + 1, " %*c %d", &process->th32ParentProcessID);
        length = nameEnd - nameStart - 1;
        if (length >= sizeof process->szExeFile)
            length = sizeof process->szExeFile - 1;
        memcpy(process->szExeFile, nameStart + 1, length);
    }
    closedir(proc);
    return snapshot;
}

static int copyEntry(Snapshot *snapshot, PROCESSENTRY32 *entry)
{
    if (snapshot == NULL || entry == NULL || snapshot->next >= snapshot->count)
        return 0;
    int size = entry->dwSize;
    *entry = snapshot->entries[snapshot->next++];
    entry->dwSize = size;
    return 1;
}

int Process32First(void *handle, PROCESSENTRY32 *entry)
{
    if (handle != NULL)
        ((Snapshot *)handle)->next = 0;
    return copyEntry(handle, entry);
}

int Process32Next(void *handle, PROCESSENTRY32 *entry)
{
    return copyEntry(handle, entry);
}

int CloseHandle(void *handle)
{
    Snapshot *snapshot = handle;
    if (snapshot == NULL)
        return 0;
    free(snapshot->entries);
    free(snapshot);
    return 1;
}
