/* ArNxtToolkit stand-in: the toolkit's XML writer (elements with text, escaped, kept as UTF-16 and written to a
 * file as UTF-8) and reader (a tree of elements and their text; attributes, comments and declarations are
 * skipped). */
#include "ArNxtToolkit.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* ---- Writer ---- */
typedef struct {
  wchar16* text;
  size_t length, cap;
  char* fileName;
  wchar16** open;
  int32_t depth, openCap;
  int closed;
} WriterState;

static void put(WriterState* s, const wchar16* t, size_t n)
{
  if (s->length + n + 1 > s->cap) {
    s->cap = (s->length + n + 1) * 2;
    s->text = realloc(s->text, s->cap * sizeof(wchar16));
  }
  memcpy(s->text + s->length, t, n * sizeof(wchar16));
  s->length += n;
  s->text[s->length] = 0;
}

static void puta(WriterState* s, const char* a)
{
  while (*a) {
    wchar16 c = (unsigned char)*a++;
    put(s, &c, 1);
  }
}

static void putEscaped(WriterState* s, const wchar16* t)
{
  for (; t && *t; t++) {
    if (*t == '<') puta(s, "&lt;");
    else if (*t == '>') puta(s, "&gt;");
    else if (*t == '&') puta(s, "&amp;");
    else put(s, t, 1);
  }
}

static void indent(WriterState* s)
{
  for (int i = 0; i < s->depth; i++) puta(s, "  ");
}

EXPORT CArXmlWriter* ArXmlWriter_New(void)
{
  return calloc(1, sizeof(CArXmlWriter));
}

EXPORT void ArXmlWriter_Destruct(CArXmlWriter* w)
{
  WriterState* s = w ? w->state : NULL;
  if (!s) return;
  for (int i = 0; i < s->depth; i++) free(s->open[i]);
  free(s->open);
  free(s->text);
  free(s->fileName);
  free(s);
  w->state = NULL;
}

EXPORT void ArXmlWriter_Delete(CArXmlWriter* w)
{
  if (!w) return;
  ArXmlWriter_Destruct(w);
  free(w);
}

/* Starts a text: kept in memory, and written to fileName on Close when one is given. 1 when started. */
EXPORT int ArXmlWriter_Init(CArXmlWriter* w, const wchar16* fileName)
{
  if (!w) return 0;
  ArXmlWriter_Destruct(w);
  WriterState* s = calloc(1, sizeof(WriterState));
  if (fileName && fileName[0]) s->fileName = utf8from(fileName);
  w->state = s;
  return 1;
}

EXPORT void ArXmlWriter_Begin(CArXmlWriter* w, const wchar16* tag)
{
  WriterState* s = w ? w->state : NULL;
  if (!s) return;
  indent(s);
  puta(s, "<");
  put(s, tag, u16len(tag));
  puta(s, ">\n");
  s->open = growArray(s->open, &s->openCap, s->depth + 1, sizeof(wchar16*));
  s->open[s->depth++] = u16dup(tag);
}

EXPORT void ArXmlWriter_End(CArXmlWriter* w)
{
  WriterState* s = w ? w->state : NULL;
  if (!s || s->depth == 0) return;
  wchar16* tag = s->open[--s->depth];
  indent(s);
  puta(s, "</");
  put(s, tag, u16len(tag));
  puta(s, ">\n");
  free(tag);
}

EXPORT void ArXmlWriter_Value(CArXmlWriter* w, const wchar16* tag, const wchar16* value)
{
  WriterState* s = w ? w->state : NULL;
  if (!s) return;
  indent(s);
  puta(s, "<");
  put(s, tag, u16len(tag));
  puta(s, ">");
  putEscaped(s, value);
  puta(s, "</");
  put(s, tag, u16len(tag));
  puta(s, ">\n");
}

static const char kHeader[] = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n";

/* The text so far (with the XML declaration when includeHeader), as a string the caller frees; NULL when the
 * writer was not started. */
EXPORT wchar16* ArXmlWriter_Text(CArXmlWriter* w, int includeHeader)
{
  WriterState* s = w ? w->state : NULL;
  if (!s) return NULL;
  size_t h = includeHeader ? strlen(kHeader) : 0;
  wchar16* t = malloc((h + s->length + 1) * sizeof(wchar16));
  for (size_t i = 0; i < h; i++) t[i] = (unsigned char)kHeader[i];
  if (s->length) memcpy(t + h, s->text, s->length * sizeof(wchar16));
  t[h + s->length] = 0;
  return t;
}

/* Closes the open elements and writes the file when there is one. 1 when done, 0 when it cannot be written. */
EXPORT int ArXmlWriter_Close(CArXmlWriter* w)
{
  WriterState* s = w ? w->state : NULL;
  if (!s) return 0;
  while (s->depth > 0) ArXmlWriter_End(w);
  if (s->fileName && !s->closed) {
    FILE* f = fopen(s->fileName, "wb");
    if (!f) return 0;
    wchar16* t = ArXmlWriter_Text(w, 1);
    writeUtf8(f, t);
    free(t);
    fclose(f);
  }
  s->closed = 1;
  return 1;
}

/* ---- Reader ---- */
typedef struct { const wchar16* p; const wchar16* end; } Cursor;

static void freeNodes(CArXmlNode* n)
{
  while (n) {
    CArXmlNode* next = n->next;
    freeNodes(n->child);
    free(n->name);
    free(n->text);
    free(n);
    n = next;
  }
}

static int isSpace(wchar16 c) { return c == ' ' || c == '\t' || c == '\r' || c == '\n'; }

static void skipSpace(Cursor* c)
{
  while (c->p < c->end && isSpace(*c->p)) c->p++;
}

static int startsWith(Cursor* c, const char* a)
{
  const wchar16* p = c->p;
  for (; *a; a++, p++)
    if (p >= c->end || *p != (unsigned char)*a) return 0;
  return 1;
}

/* Skips declarations, comments and processing instructions. */
static void skipMarkup(Cursor* c)
{
  for (;;) {
    skipSpace(c);
    if (startsWith(c, "<?") || startsWith(c, "<!")) {
      const char* close = startsWith(c, "<!--") ? "-->" : ">";
      while (c->p < c->end && !startsWith(c, close)) c->p++;
      c->p += strlen(close);
    } else {
      return;
    }
  }
}

/* The text up to '<', with the five entities decoded, spaces around it trimmed. */
static wchar16* readText(Cursor* c)
{
  const wchar16* start = c->p;
  while (c->p < c->end && *c->p != '<') c->p++;
  size_t n = (size_t)(c->p - start);
  wchar16* t = malloc((n + 1) * sizeof(wchar16));
  size_t j = 0;
  for (size_t i = 0; i < n; i++) {
    Cursor e = { start + i, start + n };
    const char* names[] = { "&lt;", "&gt;", "&amp;", "&quot;", "&apos;" };
    const char chars[] = { '<', '>', '&', '"', '\'' };
    int k;
    for (k = 0; k < 5 && !startsWith(&e, names[k]); k++) {}
    if (k < 5) { t[j++] = (wchar16)chars[k]; i += strlen(names[k]) - 1; }
    else t[j++] = start[i];
  }
  size_t a = 0;
  while (a < j && isSpace(t[a])) a++;
  while (j > a && isSpace(t[j - 1])) j--;
  memmove(t, t + a, (j - a) * sizeof(wchar16));
  t[j - a] = 0;
  return t;
}

/* One element and what it holds; NULL when the text is not well formed. */
static CArXmlNode* readElement(Cursor* c, CArXmlNode* parent)
{
  skipMarkup(c);
  if (c->p >= c->end || *c->p != '<') return NULL;
  c->p++;
  const wchar16* start = c->p;
  while (c->p < c->end && !isSpace(*c->p) && *c->p != '>' && *c->p != '/') c->p++;
  CArXmlNode* node = calloc(1, sizeof(CArXmlNode));
  size_t n = (size_t)(c->p - start);
  node->name = malloc((n + 1) * sizeof(wchar16));
  memcpy(node->name, start, n * sizeof(wchar16));
  node->name[n] = 0;
  node->parent = parent;
  while (c->p < c->end && *c->p != '>') c->p++; /* attributes are skipped */
  if (c->p >= c->end) { freeNodes(node); return NULL; }
  int empty = c->p[-1] == '/';
  c->p++;
  if (empty) { node->text = u16dup(NULL); return node; }
  CArXmlNode* last = NULL;
  wchar16* text = NULL;
  for (;;) {
    wchar16* t = readText(c);
    if (t[0] && !text) text = t; else free(t);
    skipMarkup(c);
    if (c->p >= c->end) { free(text); freeNodes(node); return NULL; }
    if (startsWith(c, "</")) {
      while (c->p < c->end && *c->p != '>') c->p++;
      c->p++;
      break;
    }
    CArXmlNode* child = readElement(c, node);
    if (!child) { free(text); freeNodes(node); return NULL; }
    if (last) last->next = child; else node->child = child;
    last = child;
  }
  node->text = text ? text : u16dup(NULL);
  return node;
}

EXPORT CArXmlReader* ArXmlReader_Construct(CArXmlReader* r)
{
  r->state = NULL;
  r->root = NULL;
  return r;
}

EXPORT void ArXmlReader_Destruct(CArXmlReader* r)
{
  if (!r) return;
  freeNodes(r->root);
  r->root = NULL;
}

/* Parses text. 1 when well formed, 0 otherwise (the reader is then empty). */
EXPORT int ArXmlReader_InitText(CArXmlReader* r, const wchar16* text)
{
  if (!r || !text) return 0;
  ArXmlReader_Destruct(r);
  Cursor c = { text, text + u16len(text) };
  r->root = readElement(&c, NULL);
  return r->root != NULL;
}

/* Parses the file fileName (UTF-8, or UTF-16 with its byte order mark). */
EXPORT int ArXmlReader_InitFile(CArXmlReader* r, const wchar16* fileName)
{
  if (!r || !fileName) return 0;
  char* name = utf8from(fileName);
  FILE* f = fopen(name, "rb");
  free(name);
  if (!f) return 0;
  fseek(f, 0, SEEK_END);
  long n = ftell(f);
  fseek(f, 0, SEEK_SET);
  char* bytes = malloc((size_t)n + 2);
  size_t got = fread(bytes, 1, (size_t)n, f);
  fclose(f);
  bytes[got] = bytes[got + 1] = 0;
  wchar16* text;
  if (got >= 2 && (unsigned char)bytes[0] == 0xFF && (unsigned char)bytes[1] == 0xFE) {
    text = u16dup((const wchar16*)(bytes + 2));
  } else {
    text = u16from(got >= 3 && (unsigned char)bytes[0] == 0xEF ? bytes + 3 : bytes);
  }
  free(bytes);
  int rc = ArXmlReader_InitText(r, text);
  free(text);
  return rc;
}

EXPORT CArXmlNode* ArXmlReader_Root(CArXmlReader* r)
{
  return r ? r->root : NULL;
}

static int sameName(const wchar16* a, const wchar16* b)
{
  while (*a && *a == *b) { a++; b++; }
  return *a == *b;
}

static CArXmlNode* find(CArXmlNode* n, const wchar16* name, int* skip)
{
  for (; n; n = n->next) {
    if (sameName(n->name, name) && (*skip)-- == 0) return n;
    CArXmlNode* f = find(n->child, name, skip);
    if (f) return f;
  }
  return NULL;
}

/* The index-th element (0 the first, in document order) named name under parent, anywhere when parent is NULL. */
EXPORT CArXmlNode* ArXmlReader_FindNode(CArXmlReader* r, const wchar16* name, CArXmlNode* parent, int index)
{
  if (!r || !name) return NULL;
  int skip = index;
  return find(parent ? parent->child : r->root, name, &skip);
}

/* The first child element named name. */
EXPORT CArXmlNode* ArXmlNode_Child(CArXmlNode* node, const wchar16* name)
{
  for (CArXmlNode* n = node ? node->child : NULL; n; n = n->next)
    if (sameName(n->name, name)) return n;
  return NULL;
}

EXPORT CArXmlNode* ArXmlNode_Parent(CArXmlNode* node) { return node ? node->parent : NULL; }
EXPORT wchar16* ArXmlNode_Text(CArXmlNode* node) { return node ? node->text : NULL; }
