/* Stand-in for the native "ipcamera" library (camera net client, video stream and ijkplayer wrapper, desktop
 * helpers), exporting every entry point that src/UNJni.cs, src/IjkMediaPlayer.cs and src/PiMessage.cs declare.
 * It invents nothing: it answers only with what the tester supplies, and decodes, records and shares nothing.
 *
 * Environment:
 *   IPCAMERA_REPLY_DIR   folder of device replies. Unset: no device (searches find nothing, connects fail).
 *   IPCAMERA_SELECT_DIR  folder that OpenSelectDirectoryDialog returns (empty string if unset).
 *   IPCAMERA_SSID        Wi-Fi name that GetWindowsSSID returns (empty string if unset).
 *
 * Messages: UnityGetMessage takes one queued message (index, sid, uid bytes, type, data bytes); the pointers stay
 * valid until UnityFinishGetMessage(index). The C# side (LORVEVEXService.Update) turns it into
 * IOMsg(sid, uid, (IOTYPE)type, data, dataLen).
 *
 * Files in IPCAMERA_REPLY_DIR:
 *   search.bin  UnitySearchDevice queues its whole content as one message of type 12322
 *               (AW_IOTYPE_USER_IPCAM_SEARCH_DEVICE), sid -1, no uid: the data are the LanSearchInfo records.
 *               Missing file: nothing found, no message.
 *   <type>.bin  UnitySendIOCtrl(sid, type, ...) (type in decimal, e.g. 12345.bin) queues the replies it holds: a
 *               sequence of records, each = int32 little-endian reply type, int32 little-endian data length, then
 *               that many data bytes; each record is one message (the request's sid, the connected uid).
 *               Missing file: no reply.
 *   sent.bin    written: every UnitySendIOCtrl request is appended as a record of the same shape (request type,
 *               length, data), so the tester can read what the app sent.
 * UnityConnectDevice(Ex) succeeds only if IPCAMERA_REPLY_DIR is set: it returns sid 0 and queues a message of type
 * 12289 (AW_IOTYPE_USER_IPCAM_CONNECT_SUCESS) with the uid; otherwise it returns -1 and queues 12290
 * (AW_IOTYPE_USER_IPCAM_CONNECT_FAILED). UnityCheckoutKey always refuses (-1; 0 would be success).
 * Streams start with -1 and give no frames; conversions to images fail with -1 and write nothing. */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/statvfs.h>

#define TYPE_CONNECT_SUCCESS 12289
#define TYPE_CONNECT_FAILED 12290
#define TYPE_SEARCH_DEVICE 12322

typedef struct Msg
{
    struct Msg *next;
    int index, sid, type, uidLen, dataLen;
    unsigned char *uid, *data;
} Msg;

static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER;
static Msg *queueHead, *queueTail, *taken;
static int nextIndex;
static char connectedUid[256];

static unsigned char *copy_bytes(const void *src, int len)
{
    unsigned char *p = malloc(len > 0 ? len : 1);
    if (len > 0)
        memcpy(p, src, len);
    return p;
}

static void push_msg(int sid, const char *uid, int type, const unsigned char *data, int len)
{
    Msg *m = calloc(1, sizeof(Msg));
    m->sid = sid;
    m->type = type;
    m->uidLen = uid ? (int)strlen(uid) : 0;
    m->uid = copy_bytes(uid, m->uidLen);
    m->dataLen = len;
    m->data = copy_bytes(data, len);
    pthread_mutex_lock(&mu);
    m->index = ++nextIndex;
    if (queueTail)
        queueTail->next = m;
    else
        queueHead = m;
    queueTail = m;
    pthread_mutex_unlock(&mu);
}

static void free_list(Msg *m)
{
    while (m)
    {
        Msg *next = m->next;
        free(m->uid);
        free(m->data);
        free(m);
        m = next;
    }
}

static unsigned char *read_reply_file(const char *name, long *len)
{
    const char *dir = getenv("IPCAMERA_REPLY_DIR");
    char path[4096];
    if (!dir || !*dir)
        return NULL;
    snprintf(path, sizeof path, "%s/%s", dir, name);
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    *len = ftell(f);
    fseek(f, 0, SEEK_SET);
    unsigned char *buf = malloc(*len > 0 ? *len : 1);
    if (fread(buf, 1, *len, f) != (size_t)*len)
        *len = 0;
    fclose(f);
    return buf;
}

static int32_t le32(const unsigned char *p)
{
    return (int32_t)((uint32_t)p[0] | (uint32_t)p[1] << 8 | (uint32_t)p[2] << 16 | (uint32_t)p[3] << 24);
}

static void append_sent(int type, const unsigned char *data, int len)
{
    const char *dir = getenv("IPCAMERA_REPLY_DIR");
    char path[4096];
    snprintf(path, sizeof path, "%s/sent.bin", dir);
    FILE *f = fopen(path, "ab");
    if (!f)
        return;
    unsigned char head[8];
    for (int i = 0; i < 4; i++)
    {
        head[i] = (unsigned char)((uint32_t)type >> (8 * i));
        head[4 + i] = (unsigned char)((uint32_t)len >> (8 * i));
    }
    fwrite(head, 1, 8, f);
    if (len > 0)
        fwrite(data, 1, len, f);
    fclose(f);
}

/* Net client */

int UnityInitNetClient(void) { return 0; }

int UnityDeInitNetClient(void)
{
    pthread_mutex_lock(&mu);
    Msg *q = queueHead;
    queueHead = queueTail = NULL;
    connectedUid[0] = 0;
    pthread_mutex_unlock(&mu);
    free_list(q);
    return 0;
}

int UnityGetMessage(int *index, int *sid, void **uid, int *uidLen, int *cmdType, void **data, int *dataLen)
{
    pthread_mutex_lock(&mu);
    Msg *m = queueHead;
    if (m)
    {
        queueHead = m->next;
        if (!queueHead)
            queueTail = NULL;
        m->next = taken;
        taken = m;
    }
    pthread_mutex_unlock(&mu);
    if (!m)
        return 0;
    *index = m->index;
    *sid = m->sid;
    *uid = m->uid;
    *uidLen = m->uidLen;
    *cmdType = m->type;
    *data = m->data;
    *dataLen = m->dataLen;
    return 1;
}

void UnityFinishGetMessage(int index)
{
    pthread_mutex_lock(&mu);
    Msg **p = &taken;
    while (*p && (*p)->index != index)
        p = &(*p)->next;
    Msg *m = *p;
    if (m)
        *p = m->next;
    pthread_mutex_unlock(&mu);
    if (m)
    {
        m->next = NULL;
        free_list(m);
    }
}

void *UnityGetVideoStreamState(void) { return NULL; }

int UnitySearchDevice(void)
{
    long len = 0;
    unsigned char *buf = read_reply_file("search.bin", &len);
    if (buf)
    {
        push_msg(-1, NULL, TYPE_SEARCH_DEVICE, buf, (int)len);
        free(buf);
    }
    return 1;
}

int UnityConnectDeviceEx(const char *uid, const char *password)
{
    const char *dir = getenv("IPCAMERA_REPLY_DIR");
    if (!dir || !*dir)
    {
        push_msg(-1, uid, TYPE_CONNECT_FAILED, NULL, 0);
        return -1;
    }
    pthread_mutex_lock(&mu);
    snprintf(connectedUid, sizeof connectedUid, "%s", uid ? uid : "");
    pthread_mutex_unlock(&mu);
    push_msg(0, uid, TYPE_CONNECT_SUCCESS, NULL, 0);
    return 0;
}

int UnityConnectDevice(const char *uid, const char *password) { return UnityConnectDeviceEx(uid, password); }

int UnityDisConnectDevice(int sid)
{
    pthread_mutex_lock(&mu);
    connectedUid[0] = 0;
    pthread_mutex_unlock(&mu);
    return 0;
}

int UnitySendIOCtrl(int sid, int type, unsigned char *data, int size)
{
    char name[32], uid[256];
    long len = 0;
    pthread_mutex_lock(&mu);
    snprintf(uid, sizeof uid, "%s", connectedUid);
    pthread_mutex_unlock(&mu);
    if (!uid[0])
        return -1;
    append_sent(type, data, size);
    snprintf(name, sizeof name, "%d.bin", type);
    unsigned char *buf = read_reply_file(name, &len);
    if (!buf)
        return 0;
    for (long pos = 0; pos + 8 <= len;)
    {
        int32_t replyType = le32(buf + pos), replyLen = le32(buf + pos + 4);
        if (replyLen < 0 || pos + 8 + replyLen > len)
            break;
        push_msg(sid, uid, replyType, buf + pos + 8, replyLen);
        pos += 8 + replyLen;
    }
    free(buf);
    return 0;
}

int UnityCheckoutKey(const char *ip, int port, int type) { return -1; }

/* Video stream, recording, conversion: nothing is decoded or encoded */

typedef struct { int width, height, frameRate; float totalTime; } FrameInfo;
static FrameInfo frameInfo;
static void (*converterCallback)(int);

static void render_event(int eventId) { }
static void converter_event(int eventId) { }

int UnityStartIpcamStream(const char *json) { return -1; }
int UnityStopIpcamStream(const char *json) { return 0; }
int UnityStartIpcamStreamByURL(const char *url, int isHardware) { return -1; }
void UnityStopIpcamStreamByURL(void) { }
void *UnityGetUnityFrameInfo(void) { return &frameInfo; }
void UnitySetCurrentRecordFrameNumber(int f) { }
int UnityGetCurrentFrameNumber(void) { return 0; }
int StartRecord(const char *path, int width, int height, float fps, int bitrate) { return -1; }
void StopRecord(void) { }
int RecordFrame(void *buffer) { return -1; }
void SetTextureFromUnity(void *textureY, void *textureU, void *textureV) { }
void *GetRenderEventFunc(void) { return (void *)render_event; }
void SetConverterCallback(void (*callback)(int)) { converterCallback = callback; }
void *GetConverterEventFunc(void) { return (void *)converter_event; }
int UnityIdrToImage(const char *idrFile, const char *imageFile) { return -1; }
int UnityMp4ToImage(const char *srcPathname, const char *thumbPathname) { return -1; }

/* ijkplayer wrapper: no messages, nothing plays */

void Unity_Player_Init(void) { }
int GetPlayerMessage(int *message, int *arg1, int *arg2)
{
    *message = *arg1 = *arg2 = 0;
    return 0;
}
void IjkMediaPlayer_native_setup(void) { }
float IjkMediaPlayer_getPropertyFloat(int id, float defaultValue) { return defaultValue; }
int64_t IjkMediaPlayer_getPropertyLong(int id, int64_t defaultValue) { return defaultValue; }
int IjkMediaPlayer_setDataSourceAndHeaders(const char *path) { return 0; }
void IjkMediaPlayer_prepareAsync(void) { }
void IjkMediaPlayer_start(void) { }
void IjkMediaPlayer_stop(void) { }
void IjkMediaPlayer_pause(void) { }
void IjkMediaPlayer_seekTo(int64_t msec) { }
int IjkMediaPlayer_isPlaying(void) { return 0; }
int64_t IjkMediaPlayer_getCurrentPosition(void) { return 0; }
int64_t IjkMediaPlayer_getDuration(void) { return 0; }
int64_t IjkMediaPlayer_release(void) { return 0; }
int64_t IjkMediaPlayer_reset(void) { return 0; }

/* Desktop helpers (PiMessage) */

const char *GetWindowsSSID(void)
{
    const char *ssid = getenv("IPCAMERA_SSID");
    return ssid ? ssid : "";
}

/* Returns the folder named by IPCAMERA_SELECT_DIR as UTF-16 (the caller reads it with PtrToStringUni). */
void *OpenSelectDirectoryDialog(unsigned char *title)
{
    static uint16_t out[4096];
    const unsigned char *s = (const unsigned char *)getenv("IPCAMERA_SELECT_DIR");
    int n = 0;
    while (s && *s && n < 4093)
    {
        uint32_t c = *s++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more ? (0x3F >> more) : 0x7F;
        for (; more > 0 && (*s & 0xC0) == 0x80; more--)
            c = c << 6 | (*s++ & 0x3F);
        if (c >= 0x10000)
        {
            c -= 0x10000;
            out[n++] = (uint16_t)(0xD800 | c >> 10);
            out[n++] = (uint16_t)(0xDC00 | (c & 0x3FF));
        }
        else
            out[n++] = (uint16_t)c;
    }
    out[n] = 0;
    return out;
}

void SaveTextureToAlbum(const char *path) { }
void JumpToFacebookApp(void) { }
void JumpToYoutubeApp(void) { }

int64_t TotalDiskSpace(void)
{
    struct statvfs st;
    return statvfs(".", &st) == 0 ? (int64_t)st.f_blocks * st.f_frsize : 0;
}

int64_t FreeDiskSpace(void)
{
    struct statvfs st;
    return statvfs(".", &st) == 0 ? (int64_t)st.f_bavail * st.f_frsize : 0;
}
