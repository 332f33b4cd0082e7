/* ArNxtToolkit stand-in: image files. Image maps load uncompressed BMP files (24 and 32 bits) and binary PPM
 * files; high dynamic range images load Radiance RGBE files (flat or run-length encoded scan lines); bitmaps
 * (DIB sections) are kept in memory; native image files are the toolkit's own format (its values and bitmap);
 * thumbnails are bitmap files of a shaded sphere. */
#include "ArNxtToolkit.h"
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static FILE* openFile(const wchar16* fileName, const char* mode)
{
  char* name = utf8from(fileName);
  FILE* f = fopen(name, mode);
  free(name);
  return f;
}

static uint32_t le32(const uint8_t* p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }

/* A BMP file: rgba pixels, top row first. */
static float* readBmp(FILE* f, int* w, int* h, int* alpha)
{
  uint8_t hdr[54];
  if (fread(hdr, 1, 54, f) != 54 || hdr[0] != 'B' || hdr[1] != 'M') return NULL;
  int32_t width = (int32_t)le32(hdr + 18), height = (int32_t)le32(hdr + 22);
  int bpp = hdr[28] | hdr[29] << 8;
  if ((bpp != 24 && bpp != 32) || (le32(hdr + 30) != 0 && le32(hdr + 30) != 3) || width <= 0 || height == 0) return NULL;
  int flip = height > 0;
  if (height < 0) height = -height;
  size_t rowBytes = ((size_t)width * bpp / 8 + 3) & ~(size_t)3;
  uint8_t* row = malloc(rowBytes);
  float* px = malloc((size_t)width * height * 4 * sizeof(float));
  fseek(f, (long)le32(hdr + 10), SEEK_SET);
  for (int y = 0; y < height; y++) {
    if (fread(row, 1, rowBytes, f) != rowBytes) { free(row); free(px); return NULL; }
    float* out = px + (size_t)(flip ? height - 1 - y : y) * width * 4;
    for (int x = 0; x < width; x++) {
      const uint8_t* p = row + (size_t)x * bpp / 8;
      out[4 * x] = p[2] / 255.0f; out[4 * x + 1] = p[1] / 255.0f; out[4 * x + 2] = p[0] / 255.0f;
      out[4 * x + 3] = bpp == 32 ? p[3] / 255.0f : 1.0f;
    }
  }
  free(row);
  *w = width; *h = height; *alpha = bpp == 32;
  return px;
}

/* A binary PPM (P6, 8 bits a channel). */
static float* readPpm(FILE* f, int* w, int* h, int* alpha)
{
  int width, height, maxval;
  if (fscanf(f, "P6 %d %d %d", &width, &height, &maxval) != 3 || width <= 0 || height <= 0 || maxval != 255) return NULL;
  fgetc(f);
  float* px = malloc((size_t)width * height * 4 * sizeof(float));
  for (size_t i = 0; i < (size_t)width * height; i++) {
    uint8_t rgb[3];
    if (fread(rgb, 1, 3, f) != 3) { free(px); return NULL; }
    px[4 * i] = rgb[0] / 255.0f; px[4 * i + 1] = rgb[1] / 255.0f; px[4 * i + 2] = rgb[2] / 255.0f; px[4 * i + 3] = 1;
  }
  *w = width; *h = height; *alpha = 0;
  return px;
}

EXPORT void ArImageMap_Unload(CArImageMapPrefix* map)
{
  if (!map) return;
  free(map->pixels);
  map->pixels = NULL;
  map->loaded = 0;
}

/* Loads the image file fileName into map (its previous pixels are dropped). 1 when loaded; -1 when the file cannot
 * be read, -2 when it is of no format the stand-in reads. */
EXPORT int ArImageMap_Load(CArImageMapPrefix* map, const wchar16* fileName)
{
  if (!map || !fileName) return -200000;
  FILE* f = openFile(fileName, "rb");
  if (!f) return -1;
  int w = 0, h = 0, alpha = 0;
  float* px = readBmp(f, &w, &h, &alpha);
  if (!px) { fseek(f, 0, SEEK_SET); px = readPpm(f, &w, &h, &alpha); }
  fclose(f);
  if (!px) return -2;
  if (map->name != fileName) u16cpy(map->name, fileName, 260);
  ArImageMap_Unload(map);
  map->pixels = px;
  map->width = w;
  map->height = h;
  map->hasAlpha = alpha;
  map->loaded = 1;
  char* name = utf8from(fileName);
  struct stat st;
  if (stat(name, &st) == 0) map->fileTime = ((int64_t)st.st_mtime + 11644473600LL) * 10000000LL;
  free(name);
  return 1;
}

EXPORT void ArImageMap_Delete(CArImageMapPrefix* map)
{
  ArImageMap_Unload(map);
  free(map);
}

/* target's pixels become a copy of source's. */
EXPORT int ArImageMap_Copy(CArImageMapPrefix* target, CArImageMapPrefix* source)
{
  if (!target || !source || target == source) return 0;
  free(target->pixels);
  target->pixels = NULL;
  target->width = source->width;
  target->height = source->height;
  target->hasAlpha = source->hasAlpha;
  target->loaded = source->loaded && source->pixels;
  if (source->pixels) {
    size_t n = (size_t)source->width * source->height * 4 * sizeof(float);
    target->pixels = malloc(n);
    memcpy(target->pixels, source->pixels, n);
  }
  return 1;
}

/* The colour of pixel x, y (from the top left); transparent black outside the image. */
EXPORT int ArImageMap_Pixel(CArImageMapPrefix* map, int x, int y, float* rgba)
{
  memset(rgba, 0, 4 * sizeof(float));
  if (!map || !map->pixels || x < 0 || y < 0 || x >= map->width || y >= map->height) return 0;
  memcpy(rgba, map->pixels + 4 * ((size_t)y * map->width + x), 4 * sizeof(float));
  return 1;
}

/* ---- High dynamic range images (Radiance RGBE) ---- */
static void rgbeToFloat(const uint8_t* e, float* out)
{
  if (e[3] == 0) { out[0] = out[1] = out[2] = 0; return; }
  float m = ldexpf(1.0f, e[3] - 136);
  out[0] = e[0] * m; out[1] = e[1] * m; out[2] = e[2] * m;
}

static int readScanline(FILE* f, uint8_t* line, int width)
{
  int c0 = fgetc(f), c1 = fgetc(f), c2 = fgetc(f), c3 = fgetc(f);
  if (c3 == EOF) return 0;
  if (c0 != 2 || c1 != 2 || (c2 & 0x80) || width < 8 || width > 0x7fff) {
    line[0] = (uint8_t)c0; line[1] = (uint8_t)c1; line[2] = (uint8_t)c2; line[3] = (uint8_t)c3;
    return fread(line + 4, 4, (size_t)width - 1, f) == (size_t)width - 1;
  }
  for (int ch = 0; ch < 4; ch++) {
    for (int x = 0; x < width;) {
      int n = fgetc(f);
      if (n == EOF) return 0;
      if (n > 128) {
        int v = fgetc(f);
        for (n -= 128; n-- > 0 && x < width; x++) line[4 * x + ch] = (uint8_t)v;
      } else {
        while (n-- > 0 && x < width) line[4 * x++ + ch] = (uint8_t)fgetc(f);
      }
    }
  }
  return 1;
}

/* Loads the Radiance file fileName. 1 when loaded, -1 when it cannot be read, -2 when it is not one. */
EXPORT int ArHdrImage_Load(CArHdrImage* image, const wchar16* fileName)
{
  FILE* f = openFile(fileName, "rb");
  if (!f) return -1;
  char line[256];
  int ok = 0, width = 0, height = 0;
  while (fgets(line, sizeof line, f)) {
    if (!strncmp(line, "FORMAT=32-bit_rle_rgbe", 22)) ok = 1;
    if (line[0] == '\n') break;
  }
  if (!ok || !fgets(line, sizeof line, f) || sscanf(line, "-Y %d +X %d", &height, &width) != 2 || width <= 0 || height <= 0) {
    fclose(f);
    return -2;
  }
  float* px = malloc((size_t)width * height * 3 * sizeof(float));
  uint8_t* scan = malloc((size_t)width * 4);
  for (int y = 0; y < height; y++) {
    if (!readScanline(f, scan, width)) { free(px); free(scan); fclose(f); return -2; }
    for (int x = 0; x < width; x++) rgbeToFloat(scan + 4 * x, px + 3 * ((size_t)y * width + x));
  }
  free(scan);
  fclose(f);
  free(image->pixels);
  image->pixels = px;
  image->xres = width;
  image->yres = height;
  image->projection = 2;
  u16cpy(image->fileName, fileName, 512);
  double sum = 0;
  for (size_t i = 0; i < (size_t)width * height; i++)
    sum += log(1e-4 + 0.2126 * px[3 * i] + 0.7152 * px[3 * i + 1] + 0.0722 * px[3 * i + 2]);
  image->invLWorldAvg = (float)(1.0 / exp(sum / ((double)width * height)));
  return 1;
}

EXPORT void ArHdrImage_Unload(CArHdrImage* image)
{
  if (!image) return;
  free(image->pixels);
  image->pixels = NULL;
}

/* ---- Bitmaps ---- */
EXPORT int ArDibSection_Create(CArDibSection* dib, int width, int height, int type)
{
  if (width <= 0 || height <= 0) return 0;
  int bits = type == 8 || type == 15 ? type : 24;
  int bpp = bits == 15 ? 16 : bits;
  dib->type = type;
  dib->width = width;
  dib->height = height;
  dib->linelen = ((width * bpp / 8) + 3) & ~3;
  dib->bits = calloc((size_t)dib->linelen * height, 1);
  uint8_t* h = dib->info;
  memset(h, 0, sizeof dib->info);
  h[0] = 40;
  memcpy(h + 4, &width, 4);
  memcpy(h + 8, &height, 4);
  h[12] = 1;
  h[14] = (uint8_t)bpp;
  if (bpp == 8)
    for (int i = 0; i < 256; i++) { h[40 + 4 * i] = h[41 + 4 * i] = h[42 + 4 * i] = (uint8_t)i; }
  dib->hDibSection = dib;
  return 1;
}

EXPORT void ArDibSection_Destroy(CArDibSection* dib)
{
  if (!dib) return;
  free(dib->bits);
  dib->bits = NULL;
}

/* ---- Native image files: magic, the file's values, its bitmap ---- */
static const char kImageMagic[8] = "ArNxtImg";
typedef int (*ProgressFn)(void* progress, int action, float complete);

static int progress(void* p, int action, float complete)
{
  ProgressFn cb = (ProgressFn)g_callbacks[cbImageProgress];
  return p && cb ? cb(p, action, complete) : 1;
}

/* Writes the file. 1 when written, -1 when it cannot be, 0 when the progress callback stopped it. */
EXPORT int ArNativeImageFile_Write(CArNativeImageFile* file, const wchar16* fileName, void* prog)
{
  FILE* f = openFile(fileName, "wb");
  if (!f) return -1;
  fwrite(kImageMagic, 1, 8, f);
  fwrite(file->values, 1, sizeof file->values, f);
  CArDibSection* dib = file->dib;
  int32_t dims[4] = { dib ? dib->type : 0, dib ? dib->width : 0, dib ? dib->height : 0, dib ? dib->linelen : 0 };
  fwrite(dims, 4, 4, f);
  int rc = 1;
  for (int y = 0; dib && y < dib->height && rc; y++) {
    fwrite(dib->bits + (size_t)y * dib->linelen, 1, (size_t)dib->linelen, f);
    if (!progress(prog, 1, (float)(y + 1) / dib->height)) rc = 0;
  }
  fclose(f);
  u16cpy(file->fileName, fileName, 260);
  return rc;
}

/* Reads a file written by ArNativeImageFile_Write: its values and its bitmap. 1 when read, -1 when it cannot be
 * read, -2 when it is not one. */
EXPORT int ArNativeImageFile_Read(CArNativeImageFile* file, const wchar16* fileName, void* prog)
{
  extern void ArNativeImageFile_Destruct(CArNativeImageFile*);
  FILE* f = openFile(fileName, "rb");
  if (!f) return -1;
  char magic[8];
  int32_t dims[4];
  uint8_t values[sizeof file->values];
  if (fread(magic, 1, 8, f) != 8 || memcmp(magic, kImageMagic, 8) || fread(values, 1, sizeof values, f) != sizeof values
      || fread(dims, 4, 4, f) != 4) {
    fclose(f);
    return -2;
  }
  ArNativeImageFile_Destruct(file);
  memcpy(file->values, values, sizeof values);
  if (dims[1] > 0 && dims[2] > 0) {
    file->dib = calloc(1, sizeof(CArDibSection));
    ArDibSection_Create(file->dib, dims[1], dims[2], dims[0]);
    for (int y = 0; y < dims[2]; y++) {
      if (fread(file->dib->bits + (size_t)y * file->dib->linelen, 1, (size_t)file->dib->linelen, f) != (size_t)file->dib->linelen) break;
      if (!progress(prog, 1, (float)(y + 1) / dims[2])) break;
    }
  }
  fclose(f);
  u16cpy(file->fileName, fileName, 260);
  return 1;
}

EXPORT void ArNativeImageFile_Destruct(CArNativeImageFile* file)
{
  if (file->dib) {
    ArDibSection_Destroy(file->dib);
    free(file->dib);
    file->dib = NULL;
  }
}

/* ---- Thumbnails: a size by size 24-bit BMP file of a sphere of colour rgba lit from the upper left ---- */
EXPORT uint8_t* ArNxt_Thumbnail(const float* rgba, int size, int* length)
{
  int rowBytes = (size * 3 + 3) & ~3;
  int n = 54 + rowBytes * size;
  uint8_t* b = calloc((size_t)n, 1);
  b[0] = 'B'; b[1] = 'M';
  memcpy(b + 2, &n, 4);
  b[10] = 54; b[14] = 40;
  memcpy(b + 18, &size, 4);
  memcpy(b + 22, &size, 4);
  b[26] = 1; b[28] = 24;
  float l[3] = { -0.5f, 0.5f, 0.7071f };
  for (int y = 0; y < size; y++)
    for (int x = 0; x < size; x++) {
      float u = (2 * (x + 0.5f) / size - 1), v = (2 * (y + 0.5f) / size - 1);
      float r2 = u * u + v * v;
      uint8_t* p = b + 54 + (size_t)y * rowBytes + 3 * x;
      if (r2 > 1) { p[0] = p[1] = p[2] = 255; continue; }
      float z = sqrtf(1 - r2);
      float d = u * l[0] + v * l[1] + z * l[2];
      float shade = 0.2f + 0.8f * (d > 0 ? d : 0);
      for (int k = 0; k < 3; k++) {
        float c = rgba[2 - k] * shade;
        p[k] = (uint8_t)(c >= 1 ? 255 : c <= 0 ? 0 : c * 255);
      }
    }
  *length = n;
  return b;
}

/* The view's rendered image as a native image file (a 24-bit bitmap; the file's view values are left empty). 1
 * when written, 0 before a render, -1 when the file cannot be written. */
EXPORT int ArView_WriteNativeFile(CArView* view, const wchar16* fileName)
{
  extern int ArView_Display(CArView*, uint8_t*, int, int, int, int, int);
  if (!view || !view->rendered) return 0;
  CArNativeImageFile file;
  memset(&file, 0, sizeof file);
  CArDibSection dib;
  memset(&dib, 0, sizeof dib);
  ArDibSection_Create(&dib, view->width, view->height, 24);
  ArView_Display(view, dib.bits, dib.width, dib.height, dib.linelen, 24, 0);
  file.dib = &dib;
  int rc = ArNativeImageFile_Write(&file, fileName, NULL);
  ArDibSection_Destroy(&dib);
  return rc;
}
