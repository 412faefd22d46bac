/*
 * Stand-in for the three Windows API functions that TransferEngine calls (kernel32
 * GetDiskFreeSpaceEx, shell32 SHFileOperation, shlwapi PathIsNetworkPath), doing their work on
 * Linux. TransferEngine.dll.config maps the DllImports here. Mono passes the strings as UTF-8.
 *
 * The recycle bin is the freedesktop.org home trash: $XDG_DATA_HOME/Trash, else
 * $HOME/.local/share/Trash. A deleted item is moved into its files/ folder and a .trashinfo
 * record is written into info/. An item on another file system than the trash is not moved: the
 * delete fails.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include <time.h>
#include <unistd.h>

/* Laid out as NativeMethods.SHFILEOPSTRUCT (natural alignment). */
typedef struct {
    void *hwnd;
    uint32_t wFunc;
    const char *pFrom;
    const char *pTo;
    int16_t fFlags;
    int32_t fAnyOperationsAborted;
    void *hNameMappings;
    const char *lpszProgressTitle;
} SHFILEOPSTRUCT;

int GetDiskFreeSpaceEx(const char *dir, uint64_t *freeAvailable, uint64_t *total, uint64_t *totalFree)
{
    struct statvfs s;
    if (statvfs(dir, &s) != 0)
        return 0;
    *freeAvailable = (uint64_t)s.f_bavail * s.f_frsize;
    *total = (uint64_t)s.f_blocks * s.f_frsize;
    *totalFree = (uint64_t)s.f_bfree * s.f_frsize;
    return 1;
}

int PathIsNetworkPath(const char *path)
{
    return path && (path[0] == '\\' || path[0] == '/') && (path[1] == '\\' || path[1] == '/');
}

/* Creates the folder and its missing parents. */
static int make_dirs(char *path)
{
    for (char *p = path + 1; *p; p++) {
        if (*p != '/')
            continue;
        *p = '\0';
        int failed = mkdir(path, 0700) != 0 && errno != EEXIST;
        *p = '/';
        if (failed)
            return -1;
    }
    return mkdir(path, 0700) != 0 && errno != EEXIST ? -1 : 0;
}

/* Moves one item into the trash; returns 0 or an errno value. */
static int trash_item(const char *item)
{
    const char *data = getenv("XDG_DATA_HOME"), *home = getenv("HOME");
    char trash[4096], files[4400], info[4200], target[300], record[4600];
    if (data && *data)
        snprintf(trash, sizeof trash, "%s/Trash", data);
    else
        snprintf(trash, sizeof trash, "%s/.local/share/Trash", home ? home : "");
    snprintf(files, sizeof files, "%s/files", trash);
    snprintf(info, sizeof info, "%s/info", trash);
    if (make_dirs(files) != 0 || make_dirs(info) != 0)
        return errno;

    size_t end = strlen(item);
    while (end > 1 && item[end - 1] == '/')
        end--;
    const char *name = item + end;
    while (name > item && name[-1] != '/')
        name--;
    int nameLength = (int)(item + end - name);

    /* The info record is created first, exclusively, to claim a free name. */
    FILE *f = NULL;
    for (int n = 1; !f; n++) {
        if (n == 1)
            snprintf(target, sizeof target, "%.*s", nameLength, name);
        else
            snprintf(target, sizeof target, "%.*s.%d", nameLength, name, n);
        snprintf(record, sizeof record, "%s/%s.trashinfo", info, target);
        f = fopen(record, "wx");
        if (!f && errno != EEXIST)
            return errno;
    }
    char date[32];
    time_t now = time(NULL);
    strftime(date, sizeof date, "%Y-%m-%dT%H:%M:%S", localtime(&now));
    fputs("[Trash Info]\nPath=", f);
    for (const unsigned char *c = (const unsigned char *)item; c < (const unsigned char *)item + end; c++)
        fprintf(f, strchr("/-_.~", *c) || (*c < 128 && isalnum(*c)) ? "%c" : "%%%02X", *c);
    fprintf(f, "\nDeletionDate=%s\n", date);
    fclose(f);

    snprintf(files + strlen(files), sizeof files - strlen(files), "/%s", target);
    if (rename(item, files) != 0) {
        int error = errno;
        unlink(record);
        return error;
    }
    return 0;
}

/* Handles FO_DELETE (3): each item of the double-NUL-ended pFrom list goes to the trash. */
int SHFileOperation(SHFILEOPSTRUCT *op)
{
    op->fAnyOperationsAborted = 0;
    if (op->wFunc != 3 || !op->pFrom)
        return 87; /* ERROR_INVALID_PARAMETER */
    for (const char *item = op->pFrom; *item; item += strlen(item) + 1) {
        switch (trash_item(item)) {
        case 0:
            break;
        case ENOENT:
            return 2; /* ERROR_FILE_NOT_FOUND */
        case EACCES:
        case EPERM:
        case EROFS:
            return 120; /* DE_ACCESSDENIEDSRC */
        case EBUSY:
        case ETXTBSY:
            return 124; /* read as "in use" by LocalFileSystemHelper */
        default:
            return 0x10000; /* ERRORONDEST */
        }
    }
    return 0;
}
