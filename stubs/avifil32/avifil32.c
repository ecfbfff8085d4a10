/* Replacement for avifil32.dll, Windows' AVI file library (Video for Windows), behind 064 AviFil32.cs,
 * AviReader.cs and AviWriter.cs and 069 Video.CheckCompressDriver. The 16 entries those files call, for one
 * video stream of uncompressed DIB frames: a file opened for writing gets a plain RIFF 'AVI ' file (hdrl with
 * avih and one strl of strh/strf, movi with one '00db' chunk per frame, idx1), written when the file is
 * released; a file opened for reading is parsed back, its frames found in movi. The only compressor is the
 * uncompressed one ("DIB " or none); AVIMakeCompressedStream refuses any other codec, as a machine without that
 * codec does. GetFrame hands back 24-bit frames (BITMAPINFOHEADER, then the rows as stored).
 * Strings come as UTF-16 (CharSet.Unicode); a file name's Windows separators ('\\') are taken as '/'. Errors are the library's AVIERR_* codes. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>

#define AVIERR_UNSUPPORTED  ((int)0x80044065)
#define AVIERR_BADFORMAT    ((int)0x80044066)
#define AVIERR_MEMORY       ((int)0x80044067)
#define AVIERR_BADHANDLE    ((int)0x8004406C)
#define AVIERR_FILEREAD     ((int)0x8004406D)
#define AVIERR_FILEWRITE    ((int)0x8004406E)
#define AVIERR_FILEOPEN     ((int)0x8004406F)
#define AVIERR_NOCOMPRESSOR ((int)0x80044071)
#define AVIERR_READONLY     ((int)0x80044072)
#define AVIERR_NODATA       ((int)0x80044073)
#define OF_WRITE  0x0001
#define OF_CREATE 0x1000
#define FCC(a, b, c, d) ((uint32_t)(a) | (uint32_t)(b) << 8 | (uint32_t)(c) << 16 | (uint32_t)(d) << 24)

/* AVISTREAMINFOW as AviFil32.StreamInfo lays it out (204 bytes) */
typedef struct {
    int32_t type, handler, flags, caps;
    int16_t priority, language;
    int32_t scale, rate, start, length, initialFrames, suggestedBufferSize, quality, sampleSize;
    int32_t left, top, right, bottom, editCount, formatChangeCount;
    uint16_t name[64];
} StreamInfo;

typedef struct {
    int32_t size, width, height;
    int16_t planes, bitCount;
    int32_t compression, sizeImage, xPelsPerMeter, yPelsPerMeter, colorsUsed, colorsImportant;
} BitmapInfoHeader;

typedef struct { int32_t type, handler, keyFrameEvery, quality, bytesPerSecond, flags; } CompressOptions;

typedef struct AviFile AviFile;
typedef struct {
    AviFile *file;
    StreamInfo info;
    unsigned char *format; int formatSize;
    long *offset; int32_t *size; int count, cap;   /* frames: file offset of the data, and its size */
} Stream;

struct AviFile {
    FILE *f; int writing, refs;
    Stream *stream;         /* the one video stream */
    long moviData;          /* where the first frame chunk goes (writing) */
};

typedef struct StreamRef { Stream *s; struct StreamRef *source; int refs; } StreamRef;   /* what the caller holds */

typedef struct { Stream *s; unsigned char *buf; int width, height, stride; } GetFrame;

static void utf16(const uint16_t *s, char *out, int cap)
{
    int n = 0;
    for (; s && *s && n < cap - 4; s++) {
        unsigned c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) { c = 0x10000 + ((c - 0xD800) << 10) + (s[1] - 0xDC00); s++; }
        if (c == '\\') c = '/';
        if (c < 0x80) out[n++] = c;
        else if (c < 0x800) { out[n++] = 0xC0 | c >> 6; out[n++] = 0x80 | (c & 63); }
        else if (c < 0x10000) { out[n++] = 0xE0 | c >> 12; out[n++] = 0x80 | (c >> 6 & 63); out[n++] = 0x80 | (c & 63); }
        else { out[n++] = 0xF0 | c >> 18; out[n++] = 0x80 | (c >> 12 & 63); out[n++] = 0x80 | (c >> 6 & 63); out[n++] = 0x80 | (c & 63); }
    }
    out[n] = 0;
}

static void put32(FILE *f, uint32_t v) { unsigned char b[4] = { v, v >> 8, v >> 16, v >> 24 }; fwrite(b, 1, 4, f); }
static void put16(FILE *f, uint16_t v) { unsigned char b[2] = { v, v >> 8 }; fwrite(b, 1, 2, f); }
static uint32_t get32(const unsigned char *b) { return b[0] | b[1] << 8 | b[2] << 16 | (uint32_t)b[3] << 24; }

static int headerSize(const Stream *s)
{
    return 12 + 12 + 8 + 56 + 12 + 8 + 56 + 8 + (((s ? s->formatSize : 0) + 1) & ~1) + 12;
}

/* RIFF header through the movi list's name; riff and movi sizes as given */
static void writeHeader(AviFile *a, uint32_t riffSize, uint32_t moviSize)
{
    FILE *f = a->f;
    Stream *s = a->stream;
    StreamInfo *i = s ? &s->info : NULL;
    int fmt = s ? s->formatSize : 0, fmtPad = (fmt + 1) & ~1;
    BitmapInfoHeader *bih = s && fmt >= (int)sizeof(BitmapInfoHeader) ? (BitmapInfoHeader *)s->format : NULL;
    uint32_t frames = s ? s->count : 0;
    fseek(f, 0, SEEK_SET);
    put32(f, FCC('R','I','F','F')); put32(f, riffSize); put32(f, FCC('A','V','I',' '));
    put32(f, FCC('L','I','S','T')); put32(f, 4 + 8 + 56 + 12 + 8 + 56 + 8 + fmtPad); put32(f, FCC('h','d','r','l'));
    put32(f, FCC('a','v','i','h')); put32(f, 56);
    put32(f, i && i->rate ? (uint32_t)(1000000.0 * i->scale / i->rate) : 0);
    put32(f, 0); put32(f, 0); put32(f, 0x10 /* AVIF_HASINDEX */); put32(f, frames); put32(f, 0); put32(f, s ? 1 : 0);
    put32(f, i ? i->suggestedBufferSize : 0); put32(f, bih ? bih->width : 0); put32(f, bih ? abs(bih->height) : 0);
    put32(f, 0); put32(f, 0); put32(f, 0); put32(f, 0);
    put32(f, FCC('L','I','S','T')); put32(f, 4 + 8 + 56 + 8 + fmtPad); put32(f, FCC('s','t','r','l'));
    put32(f, FCC('s','t','r','h')); put32(f, 56);
    put32(f, i ? i->type : 0); put32(f, i ? i->handler : 0); put32(f, i ? i->flags : 0);
    put16(f, i ? i->priority : 0); put16(f, i ? i->language : 0); put32(f, i ? i->initialFrames : 0);
    put32(f, i ? i->scale : 0); put32(f, i ? i->rate : 0); put32(f, i ? i->start : 0); put32(f, frames);
    put32(f, i ? i->suggestedBufferSize : 0); put32(f, i ? i->quality : 0); put32(f, i ? i->sampleSize : 0);
    put16(f, i ? i->left : 0); put16(f, i ? i->top : 0); put16(f, i ? i->right : 0); put16(f, i ? i->bottom : 0);
    put32(f, FCC('s','t','r','f')); put32(f, fmt);
    if (fmt) fwrite(s->format, 1, fmt, f);
    if (fmtPad > fmt) fputc(0, f);
    put32(f, FCC('L','I','S','T')); put32(f, moviSize); put32(f, FCC('m','o','v','i'));
}

static void freeStream(Stream *s)
{
    if (!s) return;
    free(s->format); free(s->offset); free(s->size); free(s);
}

/* the file is finished (written out) and freed once the caller and every stream have let it go */
static void dropFile(AviFile *a)
{
    if (--a->refs > 0) return;
    if (a->writing) {
        long moviStart = headerSize(a->stream) - 4, end;
        int k;
        if (!a->stream || a->moviData == 0) { a->moviData = moviStart + 4; writeHeader(a, 0, 4); }
        fseek(a->f, 0, SEEK_END);
        end = ftell(a->f);
        put32(a->f, FCC('i','d','x','1')); put32(a->f, a->stream ? 16 * a->stream->count : 0);
        for (k = 0; a->stream && k < a->stream->count; k++) {
            put32(a->f, FCC('0','0','d','b')); put32(a->f, 0x10 /* AVIIF_KEYFRAME */);
            put32(a->f, a->stream->offset[k] - 8 - moviStart); put32(a->f, a->stream->size[k]);
        }
        writeHeader(a, ftell(a->f) - 8, end - moviStart);
    }
    fclose(a->f);
    freeStream(a->stream);
    free(a);
}

void AVIFileInit(void) { }
void AVIFileExit(void) { }

static int addFrame(Stream *s, long offset, int32_t size)
{
    if (s->count == s->cap) {
        int cap = s->cap ? 2 * s->cap : 256;
        long *o = realloc(s->offset, cap * sizeof *o);
        int32_t *z = o ? realloc(s->size, cap * sizeof *z) : NULL;
        if (o) s->offset = o;
        if (!z) return 0;
        s->size = z; s->cap = cap;
    }
    s->offset[s->count] = offset; s->size[s->count] = size; s->count++;
    return 1;
}

/* walks the chunks in [pos, end): strh and strf fill the stream, movi's 00db/00dc chunks are its frames */
static int readChunks(AviFile *a, long pos, long end, int inMovi)
{
    unsigned char h[12];
    while (pos + 8 <= end) {
        uint32_t id, size;
        fseek(a->f, pos, SEEK_SET);
        if (fread(h, 1, 8, a->f) != 8) return 0;
        id = get32(h); size = get32(h + 4);
        if (id == FCC('L','I','S','T')) {
            if (fread(h + 8, 1, 4, a->f) != 4) return 0;
            if (!readChunks(a, pos + 12, pos + 8 + size, get32(h + 8) == FCC('m','o','v','i'))) return 0;
        } else if (id == FCC('s','t','r','h') && !a->stream && size >= 56) {
            unsigned char b[56];
            Stream *s;
            if (fread(b, 1, 56, a->f) != 56) return 0;
            if (get32(b) != FCC('v','i','d','s')) { pos += 8 + size + (size & 1); continue; }
            if (!(s = a->stream = calloc(1, sizeof *s))) return 0;
            s->file = a;
            s->info.type = get32(b); s->info.handler = get32(b + 4); s->info.flags = get32(b + 8);
            s->info.priority = b[12] | b[13] << 8; s->info.language = b[14] | b[15] << 8;
            s->info.initialFrames = get32(b + 16); s->info.scale = get32(b + 20); s->info.rate = get32(b + 24);
            s->info.start = get32(b + 28); s->info.suggestedBufferSize = get32(b + 36);
            s->info.quality = get32(b + 40); s->info.sampleSize = get32(b + 44);
            s->info.left = (int16_t)(b[48] | b[49] << 8); s->info.top = (int16_t)(b[50] | b[51] << 8);
            s->info.right = (int16_t)(b[52] | b[53] << 8); s->info.bottom = (int16_t)(b[54] | b[55] << 8);
        } else if (id == FCC('s','t','r','f') && a->stream && !a->stream->format) {
            Stream *s = a->stream;
            if (!(s->format = malloc(size ? size : 1))) return 0;
            s->formatSize = size;
            if (fread(s->format, 1, size, a->f) != size) return 0;
        } else if (inMovi && a->stream && (id == FCC('0','0','d','b') || id == FCC('0','0','d','c'))) {
            if (!addFrame(a->stream, pos + 8, size)) return 0;
        }
        pos += 8 + size + (size & 1);
    }
    return 1;
}

int AVIFileOpen(AviFile **out, const uint16_t *name, int mode, void *handler)
{
    char path[4096];
    AviFile *a;
    *out = NULL;
    utf16(name, path, sizeof path);
    if (!(a = calloc(1, sizeof *a))) return AVIERR_MEMORY;
    a->refs = 1;
    a->writing = (mode & (OF_WRITE | OF_CREATE)) != 0;
    if (!(a->f = fopen(path, a->writing ? "w+b" : "rb"))) { free(a); return AVIERR_FILEOPEN; }
    if (!a->writing) {
        unsigned char h[12];
        long end;
        fseek(a->f, 0, SEEK_END);
        end = ftell(a->f);
        fseek(a->f, 0, SEEK_SET);
        if (fread(h, 1, 12, a->f) != 12 || get32(h) != FCC('R','I','F','F') || get32(h + 8) != FCC('A','V','I',' ')
            || !readChunks(a, 12, end, 0)) {
            dropFile(a);
            return AVIERR_FILEREAD;
        }
        if (a->stream) a->stream->info.length = a->stream->count;
    }
    *out = a;
    return 0;
}

int AVIFileRelease(AviFile *a)
{
    if (!a) return 0;
    dropFile(a);
    return 0;
}

static StreamRef *newRef(Stream *s, StreamRef *source)
{
    StreamRef *r = calloc(1, sizeof *r);
    if (!r) return NULL;
    r->s = s; r->source = source; r->refs = 1;
    s->file->refs++;
    return r;
}

int AVIFileGetStream(AviFile *a, StreamRef **out, int type, int param)
{
    *out = NULL;
    if (!a || !a->stream || param != 0 || (type != 0 && type != a->stream->info.type)) return AVIERR_NODATA;
    return (*out = newRef(a->stream, NULL)) ? 0 : AVIERR_MEMORY;
}

int AVIFileCreateStream(AviFile *a, StreamRef **out, const StreamInfo *info)
{
    Stream *s;
    *out = NULL;
    if (!a) return AVIERR_BADHANDLE;
    if (!a->writing) return AVIERR_READONLY;
    if (a->stream || info->type != (int32_t)FCC('v','i','d','s')) return AVIERR_UNSUPPORTED;
    if (!(s = calloc(1, sizeof *s))) return AVIERR_MEMORY;
    s->file = a;
    s->info = *info;
    s->info.length = 0;
    a->stream = s;
    return (*out = newRef(s, NULL)) ? 0 : AVIERR_MEMORY;
}

static int upper(int c) { return c >= 'a' && c <= 'z' ? c - 32 : c; }

int AVIMakeCompressedStream(StreamRef **out, StreamRef *source, const CompressOptions *opts, void *clsid)
{
    uint32_t h = opts ? (uint32_t)opts->handler : 0;
    *out = NULL;
    if (!source) return AVIERR_BADHANDLE;
    /* uncompressed frames only: "DIB " (any case) or no handler */
    if (h != 0 && !(upper(h & 0xFF) == 'D' && upper(h >> 8 & 0xFF) == 'I' && upper(h >> 16 & 0xFF) == 'B' && (h >> 24) == ' '))
        return AVIERR_NOCOMPRESSOR;
    source->refs++;
    return (*out = newRef(source->s, source)) ? 0 : AVIERR_MEMORY;
}

int AVIStreamRelease(StreamRef *r)
{
    AviFile *a;
    if (!r) return 0;
    if (--r->refs > 0) return r->refs;
    a = r->s->file;
    if (r->source) AVIStreamRelease(r->source);
    free(r);
    dropFile(a);
    return 0;
}

int AVIStreamSetFormat(StreamRef *r, int position, const void *format, int size)
{
    Stream *s;
    const BitmapInfoHeader *bih = format;
    if (!r) return AVIERR_BADHANDLE;
    s = r->s;
    if (!s->file->writing) return AVIERR_READONLY;
    if (s->format || size < (int)sizeof(BitmapInfoHeader) || bih->compression != 0
        || (bih->bitCount != 24 && bih->bitCount != 32)) return AVIERR_BADFORMAT;
    if (!(s->format = malloc(size))) return AVIERR_MEMORY;
    memcpy(s->format, format, size);
    s->formatSize = size;
    return 0;
}

int AVIStreamWrite(StreamRef *r, int start, int samples, const void *buffer, int size, int flags, int *samplesWritten, int *bytesWritten)
{
    Stream *s;
    AviFile *a;
    if (!r) return AVIERR_BADHANDLE;
    s = r->s; a = s->file;
    if (!a->writing) return AVIERR_READONLY;
    if (!s->format) return AVIERR_BADFORMAT;
    if (a->moviData == 0) {
        writeHeader(a, 0, 4);
        a->moviData = headerSize(s);
    }
    fseek(a->f, 0, SEEK_END);
    put32(a->f, FCC('0','0','d','b')); put32(a->f, size);
    if (!addFrame(s, ftell(a->f), size)) return AVIERR_MEMORY;
    if ((int)fwrite(buffer, 1, size, a->f) != size) return AVIERR_FILEWRITE;
    if (size & 1) fputc(0, a->f);
    s->info.length = s->count;
    if (samplesWritten) *samplesWritten = samples;
    if (bytesWritten) *bytesWritten = size;
    return 0;
}

int AVIStreamInfo(StreamRef *r, StreamInfo *info, int size)
{
    if (!r) return AVIERR_BADHANDLE;
    r->s->info.length = r->s->count;
    memcpy(info, &r->s->info, size < (int)sizeof(StreamInfo) ? size : (int)sizeof(StreamInfo));
    return 0;
}

int AVIStreamStart(StreamRef *r) { return r ? r->s->info.start : -1; }

int AVIStreamLength(StreamRef *r) { return r ? r->s->count : -1; }

/* frames come out as 24-bit DIBs; the stream must hold uncompressed 24-bit frames */
GetFrame *AVIStreamGetFrameOpen(StreamRef *r, const BitmapInfoHeader *wanted)
{
    Stream *s;
    const BitmapInfoHeader *fmt;
    GetFrame *g;
    int height;
    if (!r) return NULL;
    s = r->s;
    fmt = (const BitmapInfoHeader *)s->format;
    if (!fmt || s->formatSize < (int)sizeof(BitmapInfoHeader) || fmt->compression != 0
        || fmt->bitCount != 24) return NULL;
    if (wanted && (wanted->bitCount != 24 || (wanted->compression != 0)
        || (wanted->width && wanted->width != fmt->width) || (wanted->height && abs(wanted->height) != abs(fmt->height))))
        return NULL;
    if (!(g = calloc(1, sizeof *g))) return NULL;
    height = abs(fmt->height);
    g->s = s; g->width = fmt->width; g->height = height;
    g->stride = (fmt->width * 3 + 3) & ~3;
    if (!(g->buf = malloc(sizeof(BitmapInfoHeader) + (size_t)g->stride * height))) { free(g); return NULL; }
    s->file->refs++;
    return g;
}

void *AVIStreamGetFrame(GetFrame *g, int position)
{
    Stream *s;
    const BitmapInfoHeader *fmt;
    BitmapInfoHeader *bih;
    int k;
    if (!g) return NULL;
    s = g->s;
    fmt = (const BitmapInfoHeader *)s->format;
    k = position - s->info.start;
    if (k < 0 || k >= s->count || s->size[k] < g->stride * g->height) return NULL;
    bih = (BitmapInfoHeader *)g->buf;
    memset(bih, 0, sizeof *bih);
    bih->size = sizeof *bih; bih->width = g->width; bih->height = fmt->height;
    bih->planes = 1; bih->bitCount = 24; bih->sizeImage = g->stride * g->height;
    fseek(s->file->f, s->offset[k], SEEK_SET);
    if (fread(g->buf + sizeof *bih, 1, bih->sizeImage, s->file->f) != (size_t)bih->sizeImage) return NULL;
    return g->buf;
}

int AVIStreamGetFrameClose(GetFrame *g)
{
    AviFile *a;
    if (!g) return 0;
    a = g->s->file;
    free(g->buf);
    free(g);
    dropFile(a);
    return 0;
}
