/*
 * Stand-in for TSLHost.dll, the launcher's native library: content database, archive reader,
 * disc check, CRC-64, protected package-header transform, video converter and the Dirtysock
 * connection and telemetry. Built as libTSLHost.so next to the launcher, where Mono finds it for
 * [DllImport("TSLHost.dll")]. Only the functions the launcher calls are here.
 *
 * User data: every folder lies under one root, $TSLHOST_USER_DATA, or ~/.local/share/TSLHost when
 * that is unset. ContentManager_Init creates it with Downloads (imports), Exports, DCCache (the
 * installed-content database cache) and DCBackup. Telemetry is appended to telemetry.log there.
 *
 * Installed content is read from DCCache/installed.txt: one installed item a line, with the fields
 * split by tabs:
 *     packageId <TAB> type <TAB> subtype <TAB> enabled <TAB> title
 * type is a manifest type name (object, sim, lot, household, CASpart, pattern, haircolorinfo,
 * objectcolorinfo, cascolorinfo, preset, video, screenshot, world) or a number; subtype is hex
 * (0x optional); enabled is 1 or 0; the title is the rest of the line. Empty lines and lines
 * starting with '#' are skipped. An item's thumbnail is the image DCCache/<packageId>.png.
 * The file is read when first needed and again after ContentManager_RefreshInstalledContent.
 *
 * Archives (.Sims3Pack): uint32 7, "TS3Pack", major and minor version bytes, uint32 manifest
 * length, the manifest XML (2 more bytes follow it in version 1.0), then the packaged files' data.
 * A PackagedFile's Offset counts from the start of that data.
 *
 * Strings cross as UTF-16, as Mono marshals LPWStr and BSTR. Returned ones are malloc'd (a BSTR
 * behind its 4-byte byte-length prefix) and Mono frees them. Byte buffers handed back (thumbnails)
 * are malloc'd too; the launcher frees them with Marshal.FreeCoTaskMem.
 *
 * The disc check never finds a disc. The protected package-header transform is refused. Dirtysock
 * sends nothing off the machine. Video conversion is handed to ffmpeg.
 */
#include <ctype.h>
#include <pthread.h>
#include <spawn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <sys/wait.h>
#include <errno.h>
#include <time.h>
#include <unistd.h>

extern char **environ;

typedef uint16_t wchar16;

/* TSLHost.ErrorCode values used here */
enum { kSuccess = 0, kInvalidTelemetryManager = 18, kWriteToFileFail = 28 };

/* ------------------------------------------------------------------ strings and files */

static void put_utf8(char **o, uint32_t c)
{
    char *p = *o;
    if (c < 0x80) { *p++ = (char)c; }
    else if (c < 0x800) { *p++ = (char)(0xC0 | c >> 6); *p++ = (char)(0x80 | (c & 0x3F)); }
    else if (c < 0x10000) { *p++ = (char)(0xE0 | c >> 12); *p++ = (char)(0x80 | (c >> 6 & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
    else { *p++ = (char)(0xF0 | c >> 18); *p++ = (char)(0x80 | (c >> 12 & 0x3F)); *p++ = (char)(0x80 | (c >> 6 & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
    *o = p;
}

static char *to_utf8(const wchar16 *w)
{
    size_t n = 0;
    while (w && w[n]) n++;
    char *s = malloc(n * 3 + 1), *o = s;
    for (size_t i = 0; i < n; i++)
    {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        }
        put_utf8(&o, c);
    }
    *o = 0;
    return s;
}

/* UTF-8 to a malloc'd UTF-16 string; as a BSTR when bstr is set. NULL gives NULL. */
static wchar16 *to_utf16(const char *s, int bstr)
{
    if (!s) return NULL;
    wchar16 *block = malloc((strlen(s) + 1) * 2 + 4), *w = bstr ? block + 2 : block;
    size_t n = 0;
    for (const unsigned char *p = (const unsigned char *)s; *p; )
    {
        uint32_t c = *p++;
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (extra) c &= 0x3F >> extra;
        while (extra-- > 0 && (*p & 0xC0) == 0x80) c = c << 6 | (*p++ & 0x3F);
        if (c >= 0x10000)
        {
            c -= 0x10000;
            w[n++] = (wchar16)(0xD800 | c >> 10);
            w[n++] = (wchar16)(0xDC00 | (c & 0x3FF));
        }
        else
        {
            w[n++] = (wchar16)c;
        }
    }
    w[n] = 0;
    if (bstr) *(uint32_t *)block = (uint32_t)(n * 2);
    return w;
}

static wchar16 *bstr_take(char *s)
{
    wchar16 *w = to_utf16(s, 1);
    free(s);
    return w;
}

static char *join(const char *a, const char *b)
{
    char *s = malloc(strlen(a) + strlen(b) + 2);
    sprintf(s, "%s/%s", a, b);
    return s;
}

static const char *root(void)
{
    static char path[4096];
    if (!path[0])
    {
        const char *env = getenv("TSLHOST_USER_DATA"), *home = getenv("HOME");
        if (env && *env) snprintf(path, sizeof path, "%s", env);
        else snprintf(path, sizeof path, "%s/.local/share/TSLHost", home ? home : ".");
    }
    return path;
}

static char *user_dir(const char *name) { return join(root(), name); }

static int make_dirs(const char *path)
{
    char *p = strdup(path);
    for (char *s = strchr(p + 1, '/'); s; s = strchr(s + 1, '/'))
    {
        *s = 0;
        mkdir(p, 0755);
        *s = '/';
    }
    int ok = 0 == mkdir(p, 0755) || EEXIST == errno;
    free(p);
    return ok;
}

/* Reads count bytes at offset (the whole file when count < 0) into a malloc'd buffer. */
static unsigned char *read_file(const char *path, long offset, long count, int32_t *size)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    if (count < 0 && 0 == fseek(f, 0, SEEK_END)) count = ftell(f);
    unsigned char *data = count >= 0 ? malloc(count ? count : 1) : NULL;
    if (data && (fseek(f, offset, SEEK_SET) || (long)fread(data, 1, count, f) != count))
    {
        free(data);
        data = NULL;
    }
    fclose(f);
    if (data) *size = (int32_t)count;
    return data;
}

/* ------------------------------------------------------------------ content types */

static const struct { const char *name; uint32_t id; } kTypes[] = {
    { "sim", 83396964u }, { "lot", 1131408972u }, { "household", 188367198u },
    { "CASpart", 55242443u }, { "object", 100201945u }, { "pattern", 54635721u },
    { "haircolorinfo", 103965146u }, { "objectcolorinfo", 103965203u },
    { "cascolorinfo", 103965168u }, { "preset", 72016144u }, { "video", 2982943478u },
    { "screenshot", 796721156u }, { "world", 112992146u },
};

static uint32_t type_id(const char *s)
{
    if (!s) return 0;
    for (size_t i = 0; i < sizeof kTypes / sizeof kTypes[0]; i++)
        if (0 == strcmp(s, kTypes[i].name)) return kTypes[i].id;
    return isdigit((unsigned char)*s) ? (uint32_t)strtoul(s, NULL, 0) : 0;
}

static uint32_t hex(const char *s)
{
    return s ? (uint32_t)strtoul(s + (0 == strncasecmp(s, "0x", 2) ? 2 : 0), NULL, 16) : 0;
}

/* ------------------------------------------------------------------ installed content */

typedef struct
{
    char *id, *title;
    uint32_t type, subtype;
    int enabled;
} Item;

static pthread_mutex_t sItemsLock = PTHREAD_MUTEX_INITIALIZER;
static Item *sItems;
static unsigned sCount;
static int sLoaded;

static void free_items(void)
{
    for (unsigned i = 0; i < sCount; i++) { free(sItems[i].id); free(sItems[i].title); }
    free(sItems);
    sItems = NULL;
    sCount = 0;
    sLoaded = 0;
}

/* Locks the list, reading DCCache/installed.txt first when it is not loaded. */
static void lock_items(void)
{
    pthread_mutex_lock(&sItemsLock);
    if (sLoaded) return;
    sLoaded = 1;
    char *dir = user_dir("DCCache"), *path = join(dir, "installed.txt");
    FILE *f = fopen(path, "r");
    free(dir);
    free(path);
    if (!f) return;
    char line[4096];
    while (fgets(line, sizeof line, f))
    {
        line[strcspn(line, "\r\n")] = 0;
        char *field[5] = { line };
        int n = 1;
        for (char *p = line; n < 5 && (p = strchr(p, '\t')); ) { *p++ = 0; field[n++] = p; }
        if (n < 5 || '#' == line[0] || !line[0]) continue;
        sItems = realloc(sItems, (sCount + 1) * sizeof *sItems);
        Item *item = &sItems[sCount++];
        item->id = strdup(field[0]);
        item->type = type_id(field[1]);
        item->subtype = hex(field[2]);
        item->enabled = '0' != field[3][0];
        item->title = strdup(field[4]);
    }
    fclose(f);
}

static int is_installed(const char *id)
{
    int found = 0;
    lock_items();
    for (unsigned i = 0; i < sCount && !found; i++) found = 0 == strcmp(sItems[i].id, id);
    pthread_mutex_unlock(&sItemsLock);
    return found;
}

/* The launcher's ContentManager.ContentDescription */
typedef struct
{
    wchar16 *packageId, *contentTitle;
    uint32_t contentType, contentSubType;
    uint8_t contentEnabled;
} ContentDescription;

uint8_t ContentManager_Init(void)
{
    static const char *kFolders[] = { "Downloads", "Exports", "DCCache", "DCBackup" };
    int ok = make_dirs(root());
    for (size_t i = 0; ok && i < sizeof kFolders / sizeof kFolders[0]; i++)
    {
        char *dir = user_dir(kFolders[i]);
        ok = make_dirs(dir);
        free(dir);
    }
    return (uint8_t)ok;
}

void ContentManager_Shutdown(void)
{
    pthread_mutex_lock(&sItemsLock);
    free_items();
    pthread_mutex_unlock(&sItemsLock);
}

void ContentManager_RefreshInstalledContent(void)
{
    ContentManager_Shutdown();
}

/* The launcher scans the installed-worlds folder itself; the installed list here is the DB cache's. */
void ContentManager_SetInstalledWorldFilesPath(const wchar16 *worldPath)
{
    (void)worldPath;
}

wchar16 *GetUserDataPath_Wrap(wchar16 **importsName, wchar16 **exportsName, wchar16 **telName)
{
    char *imports = user_dir("Downloads"), *exports = user_dir("Exports"), *tel = user_dir("telemetry.log");
    *importsName = to_utf16(imports, 0);
    *exportsName = to_utf16(exports, 0);
    *telName = to_utf16(tel, 0);
    free(imports);
    free(exports);
    free(tel);
    return to_utf16(root(), 0);
}

wchar16 *ContentManager_GetImportsDir(void) { return bstr_take(user_dir("Downloads")); }
wchar16 *ContentManager_GetExportsDir(void) { return bstr_take(user_dir("Exports")); }
wchar16 *ContentManager_GetDBCacheDir(void) { return bstr_take(user_dir("DCCache")); }
wchar16 *ContentManager_GetBackupDir(void) { return bstr_take(user_dir("DCBackup")); }

uint32_t ContentManager_GetInstalledContentCount(void)
{
    lock_items();
    uint32_t count = sCount;
    pthread_mutex_unlock(&sItemsLock);
    return count;
}

/* Fills arrSize descriptions; fails when fewer items are installed. */
int32_t ContentManager_GetAllInstalledContentDesc(ContentDescription *descs, int32_t arrSize)
{
    lock_items();
    int ok = arrSize >= 0 && (unsigned)arrSize <= sCount;
    for (int32_t i = 0; ok && i < arrSize; i++)
    {
        descs[i].packageId = to_utf16(sItems[i].id, 0);
        descs[i].contentTitle = to_utf16(sItems[i].title, 0);
        descs[i].contentType = sItems[i].type;
        descs[i].contentSubType = sItems[i].subtype;
        descs[i].contentEnabled = (uint8_t)sItems[i].enabled;
    }
    pthread_mutex_unlock(&sItemsLock);
    return ok;
}

uint8_t ContentManager_IsPackageInstalled(const wchar16 *packageId)
{
    char *id = to_utf8(packageId);
    int found = is_installed(id);
    free(id);
    return (uint8_t)found;
}

unsigned char *ContentManager_LoadDefaultThumbnailForInstalledContent(const wchar16 *packageId, int32_t *size)
{
    char *id = to_utf8(packageId), *name = malloc(strlen(id) + 5), *dir = user_dir("DCCache"), *path;
    sprintf(name, "%s.png", id);
    path = join(dir, name);
    *size = 0;
    unsigned char *data = read_file(path, 0, -1, size);
    free(id);
    free(name);
    free(dir);
    free(path);
    return data;
}

/* The DBPF header: every package record starts with these 96 bytes. */
uint32_t ContentManager_GetDBPPHeaderRecordSize(void)
{
    return 96;
}

/* Refused: the protected package-header transform is not part of this stand-in. */
uint8_t ContentManager_TransformHeaderData(unsigned char *pData, int32_t length)
{
    (void)pData;
    (void)length;
    return 0;
}

/* CRC-64/XZ (ECMA-182, reflected): the launcher starts at all ones and finalizes on the last
 * block, which xors with all ones. */
uint64_t ContentManager_CalculateCRC64(const unsigned char *pData, int32_t length, uint64_t initValue, uint8_t bFinalize)
{
    uint64_t crc = initValue;
    for (int32_t i = 0; i < length; i++)
    {
        crc ^= pData[i];
        for (int bit = 0; bit < 8; bit++) crc = (crc >> 1) ^ (0xC96C5795D7870F42ULL & (0 - (crc & 1)));
    }
    return bFinalize ? ~crc : crc;
}

/* ------------------------------------------------------------------ archives */

typedef struct
{
    char *path;
    char *xml;
    long dataOffset;
} Archive;

/* The start tag "<name" at or after from, or NULL. */
static const char *find_tag(const char *from, const char *name)
{
    size_t n = strlen(name);
    for (const char *p = from ? strchr(from, '<') : NULL; p; p = strchr(p + 1, '<'))
        if (0 == strncmp(p + 1, name, n) && p[1 + n] && strchr(" \t\r\n/>", p[1 + n])) return p;
    return NULL;
}

/* XML text from s to end with its entities and CDATA sections decoded. */
static char *decode(const char *s, const char *end)
{
    char *out = malloc(end - s + 1), *o = out;
    while (s < end)
    {
        if (0 == strncmp(s, "<![CDATA[", 9))
        {
            const char *e = strstr(s + 9, "]]>");
            if (!e || e > end) e = end;
            memcpy(o, s + 9, e - s - 9);
            o += e - s - 9;
            s = e + 3;
            continue;
        }
        const char *semi = '&' == *s ? memchr(s, ';', end - s) : NULL;
        if (semi)
        {
            static const char *kNames[] = { "lt", "gt", "amp", "quot", "apos" }, kChars[] = "<>&\"'";
            size_t len = semi - s - 1;
            uint32_t c = 0;
            if ('#' == s[1]) c = 'x' == s[2] ? strtoul(s + 3, NULL, 16) : strtoul(s + 2, NULL, 10);
            for (int i = 0; i < 5; i++)
                if (strlen(kNames[i]) == len && 0 == strncmp(s + 1, kNames[i], len)) c = (unsigned char)kChars[i];
            if (c)
            {
                put_utf8(&o, c);
                s = semi + 1;
                continue;
            }
        }
        *o++ = *s++;
    }
    *o = 0;
    return out;
}

/* The decoded text of the element whose start tag is at tag. */
static char *elem_text(const char *tag, const char *name)
{
    const char *gt = tag ? strchr(tag, '>') : NULL;
    if (!gt) return NULL;
    if ('/' == gt[-1]) return strdup("");
    char close[64];
    snprintf(close, sizeof close, "</%s", name);
    const char *end = strstr(gt + 1, close);
    return end ? decode(gt + 1, end) : NULL;
}

/* The decoded value of an attribute of the start tag at tag. */
static char *attr(const char *tag, const char *name)
{
    const char *gt = tag ? strchr(tag, '>') : NULL;
    size_t n = strlen(name);
    for (const char *p = tag; p && p < gt; p++)
    {
        if (!isspace((unsigned char)*p) || 0 != strncmp(p + 1, name, n)) continue;
        const char *q = p + 1 + n;
        while (isspace((unsigned char)*q)) q++;
        if ('=' != *q++) continue;
        while (isspace((unsigned char)*q)) q++;
        const char *e = ('"' == *q || '\'' == *q) ? strchr(q + 1, *q) : NULL;
        if (e) return decode(q + 1, e);
    }
    return NULL;
}

static char *manifest_text(const Archive *a, const char *name)
{
    return a ? elem_text(find_tag(a->xml, name), name) : NULL;
}

void *ContentManager_OpenArchiveFile(const wchar16 *filePath)
{
    char *path = to_utf8(filePath);
    FILE *f = fopen(path, "rb");
    unsigned char head[17];
    char *xml = NULL;
    long dataOffset = 0;
    if (f && 17 == fread(head, 1, 17, f) && 7 == head[0] && !head[1] && !head[2] && !head[3]
        && 0 == memcmp(head + 4, "TS3Pack", 7))
    {
        uint32_t length = head[13] | head[14] << 8 | head[15] << 16 | (uint32_t)head[16] << 24;
        xml = malloc((size_t)length + 1);
        if (length != fread(xml, 1, length, f))
        {
            free(xml);
            xml = NULL;
        }
        else
        {
            xml[length] = 0;
            dataOffset = 17 + (long)length + (1 == head[11] && 0 == head[12] ? 2 : 0);
        }
    }
    if (f) fclose(f);
    if (!xml)
    {
        free(path);
        return NULL;
    }
    Archive *a = malloc(sizeof *a);
    a->path = path;
    a->xml = xml;
    a->dataOffset = dataOffset;
    return a;
}

void ContentManager_CloseArchiveFile(void *archiveHandle)
{
    Archive *a = archiveHandle;
    if (!a) return;
    free(a->path);
    free(a->xml);
    free(a);
}

wchar16 *ContentManager_GetArchiveName(void *archiveHandle)
{
    return bstr_take(manifest_text(archiveHandle, "DisplayName"));
}

wchar16 *ContentManager_GetArchiveDesc(void *archiveHandle)
{
    return bstr_take(manifest_text(archiveHandle, "Description"));
}

/* LocalizedNames/LocalizedName whose Language is languageCode (e.g. "en-US"). */
wchar16 *ContentManager_GetArchiveLocalizedName(void *hArchive, const wchar16 *languageCode)
{
    Archive *a = hArchive;
    char *code = to_utf8(languageCode), *name = NULL;
    for (const char *tag = a ? find_tag(a->xml, "LocalizedName") : NULL; tag && !name; tag = find_tag(tag + 1, "LocalizedName"))
    {
        char *lang = attr(tag, "Language");
        if (lang && 0 == strcasecmp(lang, code)) name = elem_text(tag, "LocalizedName");
        free(lang);
    }
    free(code);
    return bstr_take(name);
}

wchar16 *ContentManager_GetWebManifest(void *archiveHandle)
{
    Archive *a = archiveHandle;
    if (!a) return NULL;
    return to_utf16(a->xml + (0 == strncmp(a->xml, "\xEF\xBB\xBF", 3) ? 3 : 0), 1);
}

static char *package_attr(const Archive *a, const char *name)
{
    return a ? attr(find_tag(a->xml, "Sims3Package"), name) : NULL;
}

uint32_t ContentManager_GetArchiveContentType(void *archiveHandle)
{
    char *type = package_attr(archiveHandle, "Type");
    uint32_t id = type_id(type);
    free(type);
    return id;
}

uint32_t ContentManager_GetArchiveContentSubType(void *archiveHandle)
{
    char *subType = package_attr(archiveHandle, "SubType");
    uint32_t value = hex(subType);
    free(subType);
    return value;
}

/* The data of the first PackagedFile marked as Thumbnail. */
unsigned char *ContentManager_GetDefaultThumbnail(void *archiveHandle, int32_t *size)
{
    Archive *a = archiveHandle;
    *size = 0;
    for (const char *tag = a ? find_tag(a->xml, "PackagedFile") : NULL; tag; tag = find_tag(tag + 1, "PackagedFile"))
    {
        const char *end = strstr(tag, "</PackagedFile"), *thumb = find_tag(tag + 1, "Thumbnail");
        if (!end || !thumb || thumb > end) continue;
        char *offset = elem_text(find_tag(tag, "Offset"), "Offset"), *length = elem_text(find_tag(tag, "Length"), "Length");
        unsigned char *data = offset && length ? read_file(a->path, a->dataOffset + atol(offset), atol(length), size) : NULL;
        free(offset);
        free(length);
        return data;
    }
    return NULL;
}

/* The manifest records no export-mode flags, so none can be missing. */
uint8_t ContentManager_VerifyEPExportModeFlags(void *archiveHandle, int32_t *pkgType, int32_t *pkgIndex)
{
    *pkgType = 0;
    *pkgIndex = 0;
    return NULL != archiveHandle;
}

/* Every Dependencies/Dependency must be an installed package id. */
uint8_t ContentManager_VerifyEPDependencies(void *archiveHandle)
{
    Archive *a = archiveHandle;
    int ok = NULL != a;
    for (const char *tag = a ? find_tag(a->xml, "Dependency") : NULL; tag && ok; tag = find_tag(tag + 1, "Dependency"))
    {
        char *id = elem_text(tag, "Dependency");
        ok = !id || !*id || is_installed(id);
        free(id);
    }
    return (uint8_t)ok;
}

/* ------------------------------------------------------------------ disc check */

/* No disc authentication here. */
uint8_t AppManager_EnableDiscAuthentication(void)
{
    return 0;
}

/* There is no disc: it is never found. */
uint8_t AppManager_FindDisc(char **drive, const char *driveHint)
{
    (void)driveHint;
    *drive = NULL;
    return 0;
}

/* ------------------------------------------------------------------ video converter (ffmpeg) */

/* The launcher's MediaManager.VideoConversionSettings, VideoConversionResult and AVIInfo */
typedef struct
{
    uint32_t audioEncoding, videoEncoding, containerFormat;
    uint32_t bitRate, speed, quality, width, height;
    float fps, keyFrameRate, filterWeight;
    uint32_t filterType, stretchMode;
    const wchar16 *inputFile, *outputFile, *thumbnailFile;
    void (*callback)(uint32_t curFrame, uint32_t totalFrames);
    void *callbackClass;
} VideoConversionSettings;

typedef struct
{
    uint8_t success;
    float videoLength;
    uint32_t errorCode;
} VideoConversionResult;

typedef struct
{
    float videoLength;
    unsigned char *thumbnailData;
    int32_t thumbnailSize;
} AVIInfo;

enum { kVcSuccess, kVcSystemError, kVcContainerFormatNotSupported, kVcOutputEncodingNotSupported,
       kVcOutputSizeNotSupported, kVcInputCodecNotSupported, kVcInputParseError, kVcOutputWriteError };

/* Starts argv (no shell) with its standard output on *out; returns its pid, or -1. */
static pid_t start(char **argv, FILE **out)
{
    int fds[2];
    pid_t pid = -1;
    if (pipe(fds)) return -1;
    posix_spawn_file_actions_t actions;
    posix_spawn_file_actions_init(&actions);
    posix_spawn_file_actions_adddup2(&actions, fds[1], 1);
    posix_spawn_file_actions_addclose(&actions, fds[0]);
    posix_spawn_file_actions_addclose(&actions, fds[1]);
    if (posix_spawnp(&pid, argv[0], &actions, NULL, argv, environ)) pid = -1;
    posix_spawn_file_actions_destroy(&actions);
    close(fds[1]);
    *out = fdopen(fds[0], "r");
    return pid;
}

/* Closes the output and waits; true when the program exited with 0. */
static int finish(pid_t pid, FILE *out)
{
    int status = -1;
    fclose(out);
    while (pid > 0 && waitpid(pid, &status, 0) < 0 && EINTR == errno) {}
    return pid > 0 && WIFEXITED(status) && 0 == WEXITSTATUS(status);
}

typedef struct
{
    int ok, isAvi, hasVideo;
    uint32_t frames;
    float length;
} Probe;

static Probe probe(const char *file)
{
    char *argv[] = { "ffprobe", "-v", "error", "-select_streams", "v:0", "-show_entries",
                     "format=format_name,duration:stream=codec_name,nb_frames", "-of", "default=nw=1",
                     (char *)file, NULL };
    Probe p = { 0 };
    FILE *out;
    char line[256];
    pid_t pid = start(argv, &out);
    while (out && fgets(line, sizeof line, out))
    {
        if (0 == strncmp(line, "format_name=", 12)) p.isAvi = NULL != strstr(line + 12, "avi");
        else if (0 == strncmp(line, "duration=", 9)) p.length = strtof(line + 9, NULL);
        else if (0 == strncmp(line, "nb_frames=", 10)) p.frames = (uint32_t)strtoul(line + 10, NULL, 10);
        else if (0 == strncmp(line, "codec_name=", 11)) p.hasVideo = 1;
    }
    p.ok = out && finish(pid, out);
    return p;
}

/* The scale filter for the settings: the cardinal spline is bicubic with B = 0, C = -weight. */
static void scale_filter(const VideoConversionSettings *s, char *vf, size_t size)
{
    char flags[64];
    snprintf(flags, sizeof flags, "flags=bicubic:param0=0:param1=%g", -s->filterWeight);
    if (s->width && s->height && 0 == s->stretchMode)
        snprintf(vf, size, "scale=%u:%u:force_original_aspect_ratio=decrease:force_divisible_by=2:%s,pad=%u:%u:(ow-iw)/2:(oh-ih)/2",
                 s->width, s->height, flags, s->width, s->height);
    else if (s->width || s->height)
        snprintf(vf, size, "scale=%d:%d:%s", s->width ? (int)s->width : -2, s->height ? (int)s->height : -2, flags);
    else
        snprintf(vf, size, "scale=trunc(iw/2)*2:trunc(ih/2)*2:%s", flags);
}

void VideoConverter_Init(void) {}
void VideoConverter_Shutdown(void) {}

/* Converts with ffmpeg. It has no VP6 encoder, so FLV's Sorenson codec takes its place; the VP6
 * tuning (speed, quality) has no counterpart and is left out. */
void VideoConverter_ConvertAVI2FLV(VideoConversionSettings settings, VideoConversionResult *result)
{
    char *in = to_utf8(settings.inputFile), *out = to_utf8(settings.outputFile), *thumb = to_utf8(settings.thumbnailFile);
    char vf[512], bitRate[16], fps[16], gop[16];
    Probe p = probe(in);
    result->success = 0;
    result->videoLength = p.length;
    result->errorCode = !p.ok ? kVcInputParseError : !p.isAvi ? kVcContainerFormatNotSupported
                      : !p.hasVideo ? kVcInputCodecNotSupported : kVcSuccess;
    if (kVcSuccess == result->errorCode)
    {
        scale_filter(&settings, vf, sizeof vf);
        snprintf(bitRate, sizeof bitRate, "%u", settings.bitRate);
        snprintf(fps, sizeof fps, "%g", settings.fps);
        snprintf(gop, sizeof gop, "%d", (int)settings.keyFrameRate);
        char *args[40] = { "ffmpeg", "-nostdin", "-y", "-v", "error", "-i", in, "-vf", vf, "-c:v", "flv",
                           "-b:v", bitRate, "-r", fps, "-g", gop, "-progress", "pipe:1" };
        int n = 19;
        if (0 == settings.audioEncoding)
        {
            args[n++] = "-an";
        }
        else
        {
            args[n++] = "-c:a";
            args[n++] = 1 == settings.audioEncoding ? "pcm_s16le" : "adpcm_swf";
            args[n++] = "-ar";
            args[n++] = "22050";
        }
        args[n++] = "-f";
        args[n++] = 0 == settings.containerFormat ? "avi" : "flv";
        args[n++] = out;
        FILE *progress;
        char line[256];
        pid_t pid = start(args, &progress);
        while (progress && fgets(line, sizeof line, progress))
            if (0 == strncmp(line, "frame=", 6) && settings.callback)
                settings.callback((uint32_t)strtoul(line + 6, NULL, 10), p.frames);
        result->errorCode = pid < 0 ? kVcSystemError : (progress && finish(pid, progress)) ? kVcSuccess : kVcOutputWriteError;
        if (kVcSuccess == result->errorCode)
        {
            char *targv[] = { "ffmpeg", "-nostdin", "-y", "-v", "error", "-i", in, "-vf", vf, "-frames:v", "1",
                              "-f", "image2", "-c:v", "png", thumb, NULL };
            FILE *none;
            pid = start(targv, &none);
            result->errorCode = none && finish(pid, none) ? kVcSuccess : kVcOutputWriteError;
        }
    }
    result->success = kVcSuccess == result->errorCode;
    free(in);
    free(out);
    free(thumb);
}

/* The video's length and its first frame as a PNG. */
uint8_t VideoConverter_GetAVIInfo(const wchar16 *file, AVIInfo *result)
{
    char *path = to_utf8(file);
    Probe p = probe(path);
    result->videoLength = p.length;
    result->thumbnailData = NULL;
    result->thumbnailSize = 0;
    if (p.ok && p.hasVideo)
    {
        char *argv[] = { "ffmpeg", "-nostdin", "-v", "error", "-i", path, "-frames:v", "1",
                         "-f", "image2pipe", "-c:v", "png", "-", NULL };
        FILE *out;
        pid_t pid = start(argv, &out);
        unsigned char *data = NULL;
        size_t size = 0, got;
        do
        {
            data = realloc(data, size + 65536);
            got = out ? fread(data + size, 1, 65536, out) : 0;
            size += got;
        } while (got);
        if (out && finish(pid, out) && size)
        {
            result->thumbnailData = data;
            result->thumbnailSize = (int32_t)size;
        }
        else
        {
            free(data);
        }
    }
    free(path);
    return (uint8_t)(p.ok && p.hasVideo);
}

/* ------------------------------------------------------------------ Dirtysock and telemetry */

static char *sLocale;

/* No connection is opened, so the error callback has nothing to report. */
uint32_t Dirtysock_Init(void *callBack, const wchar16 *localeString)
{
    (void)callBack;
    free(sLocale);
    sLocale = to_utf8(localeString);
    return kSuccess;
}

/* No connection traffic to pump. */
void Dirtysock_Update(void) {}

void Dirtysock_Shutdown(void)
{
    free(sLocale);
    sLocale = NULL;
}

/* Appends the telemetry record to the user data's telemetry.log; nothing leaves the machine. */
uint32_t Dirtysock_LogTelemetryData(void)
{
    if (!sLocale) return kInvalidTelemetryManager;
    char *path = user_dir("telemetry.log"), stamp[32];
    time_t now = time(NULL);
    strftime(stamp, sizeof stamp, "%Y-%m-%dT%H:%M:%SZ", gmtime(&now));
    FILE *f = fopen(path, "a");
    int ok = f && fprintf(f, "%s launcher_display locale=%s\n", stamp, sLocale) > 0;
    if (f) ok = 0 == fclose(f) && ok;
    free(path);
    return ok ? kSuccess : kWriteToFileFail;
}

/* Permitted when $TSLHOST_TELEMETRY is 1. */
uint8_t Options_GetTelemetryPermission(void)
{
    const char *permission = getenv("TSLHOST_TELEMETRY");
    return permission && 0 == strcmp(permission, "1");
}
