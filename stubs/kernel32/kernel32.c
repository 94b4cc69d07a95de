/*
 * Stand-in for the Windows kernel32 calls that the suite's programs make, for running them under
 * Mono on Linux. Mono finds this libkernel32.so for DllImport("kernel32") and ("kernel32.dll")
 * beside the assembly or on LD_LIBRARY_PATH. kernel32.targets builds it with gcc.
 *
 * GetPrivateProfileString and WritePrivateProfileString read and write real INI files as Windows
 * does: sections and keys match whatever their case, a missing key gives the default, a NULL key
 * deletes the whole section and a NULL value deletes the key. WinExec starts a program and does not
 * wait for it. Mono hands CharSet.Ansi strings over as UTF-8, and the programs' Windows paths get
 * their backslashes turned into slashes.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/wait.h>
#include <unistd.h>

typedef struct { const char *text; size_t length; } Span;

/* A Windows path as a Linux one. The caller frees it. */
static char *unix_path(const char *path)
{
    char *copy = strdup(path), *c;
    for (c = copy; *c; c++)
        if (*c == '\\') *c = '/';
    return copy;
}

/* The whole file, NUL-terminated; an empty text when the file can't be read. */
static char *read_text(const char *path)
{
    FILE *f = fopen(path, "rb");
    char *text;
    long size = 0;
    if (f && fseek(f, 0, SEEK_END) == 0) size = ftell(f);
    if (size < 0) size = 0;
    text = calloc(size + 1, 1);
    if (f) {
        rewind(f);
        size = fread(text, 1, size, f);
        text[size] = 0;
        fclose(f);
    }
    return text;
}

/* Cuts the text into lines without their ends; *eol gets the file's line end. */
static size_t split_lines(char *text, Span **lines, const char **eol)
{
    size_t count = 0, capacity = 16;
    char *start = text, *end;
    *lines = malloc(capacity * sizeof(Span));
    *eol = "\r\n";
    if ((end = strchr(text, '\n')) && (end == text || end[-1] != '\r')) *eol = "\n";
    while (*start) {
        end = strchr(start, '\n');
        if (!end) end = start + strlen(start);
        if (count == capacity) *lines = realloc(*lines, (capacity *= 2) * sizeof(Span));
        (*lines)[count].text = start;
        (*lines)[count].length = end - start - (end > start && end[-1] == '\r');
        count++;
        start = *end ? end + 1 : end;
    }
    return count;
}

static Span trim(const char *text, size_t length)
{
    Span s = { text, length };
    while (s.length && (*s.text == ' ' || *s.text == '\t')) s.text++, s.length--;
    while (s.length && (s.text[s.length - 1] == ' ' || s.text[s.length - 1] == '\t')) s.length--;
    return s;
}

static int same(Span name, const char *wanted)
{
    return strlen(wanted) == name.length && strncasecmp(name.text, wanted, name.length) == 0;
}

/* A "[name]" line gives 1 and its name. */
static int header(Span line, Span *name)
{
    const char *close;
    line = trim(line.text, line.length);
    if (!line.length || line.text[0] != '[') return 0;
    close = memchr(line.text, ']', line.length);
    *name = trim(line.text + 1, (close ? close : line.text + line.length) - line.text - 1);
    return 1;
}

/* A "key=value" line gives 1, its key and its value. */
static int entry(Span line, Span *key, Span *value)
{
    const char *equals = memchr(line.text, '=', line.length);
    Span ignored;
    if (!equals || header(line, &ignored)) return 0;
    *key = trim(line.text, equals - line.text);
    *value = trim(equals + 1, line.text + line.length - equals - 1);
    return 1;
}

/* The lines [*first, *end) of the section, the header included; 0 when there is none. */
static int find_section(Span *lines, size_t count, const char *section, size_t *first, size_t *end)
{
    Span name;
    size_t i;
    for (i = 0; i < count; i++) {
        if (header(lines[i], &name) && same(name, section)) {
            *first = i;
            for (i++; i < count && !header(lines[i], &name); i++) {}
            *end = i;
            return 1;
        }
    }
    return 0;
}

/* The key's line within the section's lines, or (size_t)-1. */
static size_t find_key(Span *lines, size_t first, size_t end, const char *key, Span *value)
{
    Span name, found;
    size_t i;
    for (i = first + 1; i < end; i++) {
        if (entry(lines[i], &name, &found) && same(name, key)) {
            *value = found;
            return i;
        }
    }
    return (size_t)-1;
}

/* Copies the key's value, or the default, into out (at most size - 1 bytes and a NUL) and gives
   the number of bytes copied. A value in matching quotes loses them, as on Windows. */
long GetPrivateProfileString(const char *section, const char *key, const char *def,
                             char *out, int size, const char *file)
{
    char *path = unix_path(file), *text = read_text(path);
    Span *lines, value = { def ? def : "", def ? strlen(def) : 0 };
    const char *eol;
    size_t count = split_lines(text, &lines, &eol), first, end, n;
    if (section && key && find_section(lines, count, section, &first, &end)
        && find_key(lines, first, end, key, &value) != (size_t)-1 && value.length >= 2
        && (value.text[0] == '"' || value.text[0] == '\'') && value.text[value.length - 1] == value.text[0]) {
        value.text++;
        value.length -= 2;
    }
    n = 0;
    if (size > 0) {
        n = value.length < (size_t)size ? value.length : (size_t)size - 1;
        /* A cut value ends on a whole UTF-8 character. */
        while (n < value.length && n > 0 && (value.text[n] & 0xC0) == 0x80) n--;
        memcpy(out, value.text, n);
        out[n] = 0;
    }
    free(lines);
    free(text);
    free(path);
    return (long)n;
}

/* Sets section/key to value, adding the key or the section where missing; a NULL value deletes
   the key and a NULL key the whole section. Gives 1 on success, 0 when the file can't be written. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char *path, *text;
    Span *lines, old;
    const char *eol;
    size_t count, first = 0, end = 0, line = (size_t)-1, after = (size_t)-1, i;
    int found, append, ok = 1;
    FILE *f;
    if (!section) return 0;
    path = unix_path(file);
    text = read_text(path);
    count = split_lines(text, &lines, &eol);
    found = find_section(lines, count, section, &first, &end);
    if (found && key) line = find_key(lines, first, end, key, &old);
    /* A new key goes after the section's last line that isn't blank. */
    if (found && key && value && line == (size_t)-1)
        for (after = first, i = first + 1; i < end; i++)
            if (trim(lines[i].text, lines[i].length).length) after = i;
    append = !found && key && value;
    f = (found || append) ? fopen(path, "wb") : NULL;
    if (f) {
        for (i = 0; i < count; i++) {
            if (!key && i >= first && i < end) continue;
            if (i == line) {
                if (value) {
                    Span name, ignored;
                    entry(lines[i], &name, &ignored);
                    fprintf(f, "%.*s=%s%s", (int)name.length, name.text, value, eol);
                }
                continue;
            }
            fprintf(f, "%.*s%s", (int)lines[i].length, lines[i].text, eol);
            if (i == after) fprintf(f, "%s=%s%s", key, value, eol);
        }
        if (append) fprintf(f, "[%s]%s%s=%s%s", section, eol, key, value, eol);
        ok = fclose(f) == 0;
    } else if (found || append) {
        ok = 0;
    }
    free(lines);
    free(text);
    free(path);
    return ok;
}

/* Starts the program at cmdLine, the whole of which is taken as its path, and does not wait for
   it. A .NET program (a file that starts with "MZ") runs under mono, anything else as it is.
   Gives 33 (above 31 means started, as on Windows) or a Windows error code. */
unsigned int WinExec(const char *cmdLine, unsigned int show)
{
    char *path = unix_path(cmdLine), head[2] = { 0, 0 };
    char *mono[] = { "mono", path, NULL }, *direct[] = { path, NULL }, **argv;
    int fd = open(path, O_RDONLY), pipes[2], error = 0;
    pid_t child;
    ssize_t got;
    (void)show;
    if (fd < 0) {
        error = errno;
        free(path);
        return error == ENOENT ? 2 : error == ENOTDIR ? 3 : 0;
    }
    got = read(fd, head, 2);
    close(fd);
    argv = got == 2 && head[0] == 'M' && head[1] == 'Z' ? mono : direct;
    if (pipe2(pipes, O_CLOEXEC) != 0) {
        free(path);
        return 0;
    }
    /* The program is the child's child: it goes to init, so none is left for the caller to reap.
       The pipe closes on a successful exec, or carries exec's errno. */
    child = fork();
    if (child == 0) {
        if (fork() == 0) {
            execvp(argv[0], argv);
            error = errno;
            if (write(pipes[1], &error, sizeof error) < 0) _exit(127);
            _exit(127);
        }
        _exit(0);
    }
    close(pipes[1]);
    if (child > 0)
        while (waitpid(child, NULL, 0) < 0 && errno == EINTR) {}
    error = 0;
    while ((got = read(pipes[0], &error, sizeof error)) < 0 && errno == EINTR) {}
    close(pipes[0]);
    free(path);
    if (child < 0) return 0;
    if (got == sizeof error)
        return error == ENOENT ? 2 : error == EACCES ? 5 : error == ENOEXEC ? 11 : 0;
    return 33;
}
