/* Replacement for ModalFileRead.dll, the maker's model-file reader behind 070 DxfFileDll.cs (used by DxfFile to
 * load a wire-frame model). It reads a DXF R12 text file's ENTITIES section: POINT, LINE, POLYLINE/VERTEX and
 * 3DFACE. Nodes are the distinct points (0-based index, direction 0..2 = x, y, z); each line is two 1-based node
 * numbers (a polyline gives one line per segment, closed ones back to the start); each plane is a 3DFACE's four
 * 1-based node numbers; parts are the layers, and a part's value is the number of lines on it.
 * Strings come as UTF-16 (CharSet.Unicode); BOOLs are 4-byte ints. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <math.h>
#include <stdint.h>

typedef struct { double x, y, z; } P3;
static char g_file[4096], g_title[256];
static P3 *g_node; static int g_nnode, g_cnode;
static int (*g_line)[2]; static int g_nline, g_cline;
static int (*g_plane)[4]; static int g_nplane, g_cplane;
static char (*g_layer)[64]; static int *g_partLines, g_npart;

static void utf16(const uint16_t *s, char *out, int cap)
{
    int n = 0;
    for (; s && *s && n < cap - 4; s++) {
        unsigned c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) { c = 0x10000 + ((c - 0xD800) << 10) + (s[1] - 0xDC00); s++; }
        if (c < 0x80) out[n++] = c;
        else if (c < 0x800) { out[n++] = 0xC0 | c >> 6; out[n++] = 0x80 | (c & 63); }
        else if (c < 0x10000) { out[n++] = 0xE0 | c >> 12; out[n++] = 0x80 | (c >> 6 & 63); out[n++] = 0x80 | (c & 63); }
        else { out[n++] = 0xF0 | c >> 18; out[n++] = 0x80 | (c >> 12 & 63); out[n++] = 0x80 | (c >> 6 & 63); out[n++] = 0x80 | (c & 63); }
    }
    out[n] = 0;
}

void Dxf12_SetFileTitle(const uint16_t *title) { utf16(title, g_title, sizeof g_title); }

int Dxf12_SetFileName(const uint16_t *name)
{
    FILE *f;
    utf16(name, g_file, sizeof g_file);
    if (!(f = fopen(g_file, "r"))) return 0;
    fclose(f);
    return 1;
}

static int node(P3 p)
{
    int i;
    for (i = 0; i < g_nnode; i++)
        if (fabs(g_node[i].x - p.x) < 1e-9 && fabs(g_node[i].y - p.y) < 1e-9 && fabs(g_node[i].z - p.z) < 1e-9) return i + 1;
    if (g_nnode == g_cnode) g_node = realloc(g_node, sizeof *g_node * (g_cnode = g_cnode * 2 + 16));
    g_node[g_nnode++] = p;
    return g_nnode;
}

static int part(const char *layer)
{
    int i;
    for (i = 0; i < g_npart; i++) if (!strcmp(g_layer[i], layer)) return i;
    g_layer = realloc(g_layer, sizeof *g_layer * (g_npart + 1));
    g_partLines = realloc(g_partLines, sizeof(int) * (g_npart + 1));
    snprintf(g_layer[g_npart], 64, "%s", layer);
    g_partLines[g_npart] = 0;
    return g_npart++;
}

static void line(int a, int b, const char *layer)
{
    int i;
    if (g_nline == g_cline) g_line = realloc(g_line, sizeof *g_line * (g_cline = g_cline * 2 + 16));
    g_line[g_nline][0] = a; g_line[g_nline][1] = b;
    i = part(layer);
    g_partLines[i]++;
    g_nline++;
}

/* one finished entity: its type, layer and the points its 10..13 / 20..23 / 30..33 groups gave */
static int g_first, g_prev, g_closed;
static void entity(const char *type, const char *layer, P3 *pt, int flags, int *inPoly)
{
    int i;
    if (!strcmp(type, "POINT")) node(pt[0]);
    else if (!strcmp(type, "LINE")) { int a = node(pt[0]); line(a, node(pt[1]), layer); }
    else if (!strcmp(type, "3DFACE")) {
        if (g_nplane == g_cplane) g_plane = realloc(g_plane, sizeof *g_plane * (g_cplane = g_cplane * 2 + 16));
        for (i = 0; i < 4; i++) g_plane[g_nplane][i] = node(pt[i]);
        g_nplane++;
    } else if (!strcmp(type, "POLYLINE")) { *inPoly = 1; g_first = g_prev = 0; g_closed = flags & 1; }
    else if (!strcmp(type, "VERTEX") && *inPoly) {
        int n = node(pt[0]);
        if (g_prev) line(g_prev, n, layer); else g_first = n;
        g_prev = n;
    } else if (!strcmp(type, "SEQEND") && *inPoly) {
        if (g_closed && g_prev && g_first && g_prev != g_first) line(g_prev, g_first, layer);
        *inPoly = 0;
    }
}

int Dxf12_Readdxf12(void)
{
    FILE *f = fopen(g_file, "r");
    char code[256], val[256], type[64] = "", layer[64] = "0", polyLayer[64] = "0";
    int inEnt = 0, inPoly = 0, flags = 0, c;
    P3 pt[4];
    g_nnode = g_nline = g_nplane = g_npart = 0;
    if (!f) return 0;
    memset(pt, 0, sizeof pt);
    while (fgets(code, sizeof code, f) && fgets(val, sizeof val, f)) {
        val[strcspn(val, "\r\n")] = 0;
        c = atoi(code);
        if (c == 0) {
            if (inEnt && type[0]) entity(type, !strcmp(type, "POLYLINE") || !inPoly ? layer : polyLayer, pt, flags, &inPoly);
            if (!strcmp(type, "POLYLINE")) strcpy(polyLayer, layer);
            if (!strcmp(val, "ENDSEC")) inEnt = 0;
            snprintf(type, sizeof type, "%.63s", val);
            strcpy(layer, "0"); flags = 0; memset(pt, 0, sizeof pt);
            if (!strcmp(val, "EOF")) break;
        } else if (c == 2 && !strcmp(type, "SECTION")) inEnt = !strcmp(val, "ENTITIES"), type[0] = 0;
        else if (c == 8) snprintf(layer, sizeof layer, "%.63s", val);
        else if (c == 70) flags = atoi(val);
        else if (c >= 10 && c <= 13) pt[c - 10].x = atof(val);
        else if (c >= 20 && c <= 23) pt[c - 20].y = atof(val);
        else if (c >= 30 && c <= 33) pt[c - 30].z = atof(val);
    }
    fclose(f);
    return g_nnode > 0;
}

int Dxf12_GetTotalNode(void) { return g_nnode; }
int Dxf12_GetTotalLine(void) { return g_nline; }
int Dxf12_GetTotalPlane(void) { return g_nplane; }
int Dxf12_GetTotalPart(void) { return g_npart; }

double Dxf12_GetNodeParamIndexData(int i, int dir, int *ok)
{
    *ok = i >= 0 && i < g_nnode && dir >= 0 && dir < 3;
    return !*ok ? 0 : dir == 0 ? g_node[i].x : dir == 1 ? g_node[i].y : g_node[i].z;
}

int Dxf12_GetLineParamIndexData(int i, int end, int *ok)
{
    *ok = i >= 0 && i < g_nline && end >= 0 && end < 2;
    return *ok ? g_line[i][end] : 0;
}

int Dxf12_GetPlaneInfoIndexData(int i, int corner, int *ok)
{
    *ok = i >= 0 && i < g_nplane && corner >= 0 && corner < 4;
    return *ok ? g_plane[i][corner] : 0;
}

int Dxf12_GetPartParamIndexData(int i, int *ok)
{
    *ok = i >= 0 && i < g_npart;
    return *ok ? g_partLines[i] : 0;
}
