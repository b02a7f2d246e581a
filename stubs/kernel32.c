/*
 * Stand-in for the kernel32.dll function the launcher calls beyond those Mono maps itself
 * (GetDiskFreeSpaceEx, from Win32), built as libkernel32.so for Mono.
 */
#include <stdint.h>
#include <stdlib.h>
#include <sys/statvfs.h>

/* The free and total space of the file system holding the folder (its path in UTF-16). */
int32_t GetDiskFreeSpaceEx(const uint16_t *directoryName, uint64_t *freeBytesAvailable,
                           uint64_t *totalNumberOfBytes, uint64_t *totalNumberOfFreeBytes)
{
    char path[4096];
    size_t n = 0;
    struct statvfs fs;
    for (size_t i = 0; directoryName && directoryName[i] && n + 4 < sizeof path; i++)
    {
        uint32_t c = directoryName[i];
        if (c < 0x80) { path[n++] = (char)c; }
        else if (c < 0x800) { path[n++] = (char)(0xC0 | c >> 6); path[n++] = (char)(0x80 | (c & 0x3F)); }
        else { path[n++] = (char)(0xE0 | c >> 12); path[n++] = (char)(0x80 | (c >> 6 & 0x3F)); path[n++] = (char)(0x80 | (c & 0x3F)); }
    }
    path[n] = 0;
    if (statvfs(n ? path : ".", &fs)) return 0;
    *freeBytesAvailable = (uint64_t)fs.f_bavail * fs.f_frsize;
    *totalNumberOfBytes = (uint64_t)fs.f_blocks * fs.f_frsize;
    *totalNumberOfFreeBytes = (uint64_t)fs.f_bfree * fs.f_frsize;
    return 1;
}
