/*
 * Stand-in for the two Windows host libraries that the library calls and Linux lacks: the
 * credential store of advapi32.dll (CredWriteW, CredReadW, CredFree) and the volume API of
 * kernel32.dll (GetVolumeInformation). Ixtelin.dll.config maps both DLL names here.
 *
 * Credentials are kept in memory, by target name, for the life of the process. The volume
 * serial of any drive is that of the file system holding "/".
 */
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/statvfs.h>

#define ERROR_NOT_FOUND 1168

typedef uint16_t WCHAR;

/* CREDENTIALW, as CredManUtils.NativeCredential marshals it. */
typedef struct {
    uint32_t Flags;
    uint32_t Type;
    WCHAR *TargetName;
    WCHAR *Comment;
    uint32_t LastWrittenLow;
    uint32_t LastWrittenHigh;
    uint32_t CredentialBlobSize;
    uint8_t *CredentialBlob;
    uint32_t Persist;
    uint32_t AttributeCount;
    void *Attributes;
    WCHAR *TargetAlias;
    WCHAR *UserName;
} CREDENTIALW;

typedef struct Entry {
    CREDENTIALW *cred;
    struct Entry *next;
} Entry;

static Entry *store;
static pthread_mutex_t store_lock = PTHREAD_MUTEX_INITIALIZER;

static size_t wide_size(const WCHAR *s)
{
    size_t n = 0;
    if (s == NULL)
        return 0;
    while (s[n] != 0)
        n++;
    return (n + 1) * sizeof(WCHAR);
}

static int wide_equal(const WCHAR *a, const WCHAR *b)
{
    size_t size = wide_size(a);
    return size == wide_size(b) && memcmp(a, b, size) == 0;
}

/* Copies src's string or blob to *next and moves *next past it. */
static void *place(uint8_t **next, const void *src, size_t size)
{
    void *at;
    if (src == NULL)
        return NULL;
    at = *next;
    memcpy(at, src, size);
    *next += size;
    return at;
}

/* One malloc'ed block holding the credential and everything it points to; free releases it. */
static CREDENTIALW *copy_credential(const CREDENTIALW *src)
{
    size_t size = sizeof(CREDENTIALW) + wide_size(src->TargetName) + wide_size(src->Comment)
                  + src->CredentialBlobSize + wide_size(src->TargetAlias) + wide_size(src->UserName);
    CREDENTIALW *copy = malloc(size);
    uint8_t *next = (uint8_t *)(copy + 1);

    if (copy == NULL)
        return NULL;
    *copy = *src;
    copy->TargetName = place(&next, src->TargetName, wide_size(src->TargetName));
    copy->Comment = place(&next, src->Comment, wide_size(src->Comment));
    /* As on Windows, an empty secret is read back with a null blob pointer. */
    copy->CredentialBlob = src->CredentialBlobSize ? place(&next, src->CredentialBlob, src->CredentialBlobSize) : NULL;
    copy->TargetAlias = place(&next, src->TargetAlias, wide_size(src->TargetAlias));
    copy->UserName = place(&next, src->UserName, wide_size(src->UserName));
    copy->AttributeCount = 0;
    copy->Attributes = NULL;
    return copy;
}

static Entry *find(const WCHAR *target)
{
    Entry *entry;
    for (entry = store; entry != NULL; entry = entry->next)
        if (wide_equal(entry->cred->TargetName, target))
            return entry;
    return NULL;
}

int CredWriteW(const CREDENTIALW *credential, uint32_t flags)
{
    CREDENTIALW *copy;
    Entry *entry;

    (void)flags;
    if (credential == NULL || credential->TargetName == NULL) {
        errno = EINVAL;
        return 0;
    }
    copy = copy_credential(credential);
    if (copy == NULL) {
        errno = ENOMEM;
        return 0;
    }
    pthread_mutex_lock(&store_lock);
    entry = find(copy->TargetName);
    if (entry != NULL) {
        free(entry->cred);
    } else {
        entry = malloc(sizeof(Entry));
        entry->next = store;
        store = entry;
    }
    entry->cred = copy;
    pthread_mutex_unlock(&store_lock);
    return 1;
}

int CredReadW(const WCHAR *target, uint32_t type, uint32_t flags, CREDENTIALW **credential)
{
    Entry *entry;

    (void)type;
    (void)flags;
    *credential = NULL;
    pthread_mutex_lock(&store_lock);
    entry = target == NULL ? NULL : find(target);
    if (entry != NULL)
        *credential = copy_credential(entry->cred);
    pthread_mutex_unlock(&store_lock);
    if (*credential == NULL) {
        errno = entry == NULL ? ERROR_NOT_FOUND : ENOMEM;
        return 0;
    }
    return 1;
}

int CredFree(void *buffer)
{
    free(buffer);
    return 1;
}

long GetVolumeInformation(const char *root, char *volume_name, uint32_t volume_name_size,
                          uint32_t *serial, uint32_t *max_component_length, uint32_t *flags,
                          char *file_system_name, uint32_t file_system_name_size)
{
    struct statvfs fs;

    (void)root;
    if (statvfs("/", &fs) != 0)
        return 0;
    if (volume_name != NULL && volume_name_size > 0)
        volume_name[0] = 0;
    if (file_system_name != NULL && file_system_name_size > 0)
        file_system_name[0] = 0;
    *serial = (uint32_t)fs.f_fsid;
    *max_component_length = (uint32_t)fs.f_namemax;
    *flags = 0;
    return 1;
}
