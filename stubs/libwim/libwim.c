/*
 * Stand-in for libwim.dll, the Windows build of wimlib, so that WimLib.cs runs on Linux.
 *
 * It exports each function that WimLib.NativeMethods declares, with the parameter types declared
 * there. The Windows build takes UTF-16 strings, Debian's libwim.so.15 takes UTF-8: every string
 * handed in is converted to UTF-8 (with iconv), and the call goes on to libwim.so.15 (found with dlopen and
 * dlsym), which does the real work. The text of wimlib_get_error_string comes back as UTF-16.
 *
 * Built by tests/Tests.csproj: gcc -shared -fPIC -o libwim.dll libwim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t utf16;
typedef int (*progress_func)(int msg, void *info, void *progctx);

/* wimlib_update_command as WimLib.cs lays it out: op at 0, the command at 8. */
struct update_command {
	int op;
	union {
		struct { void *fs_source_path, *wim_target_path, *config_file; int add_flags; } add;
		struct { void *wim_path; int delete_flags; } delete_;
		struct { void *wim_source_path, *wim_target_path; int rename_flags; } rename;
	};
};

enum { UPDATE_OP_ADD, UPDATE_OP_DELETE, UPDATE_OP_RENAME };

/* The function of libwim.so.15 of that name. RTLD_DEEPBIND keeps its own calls inside it. */
static void *real(const char *name)
{
	static void *lib;
	void *func;

	if (!lib && !(lib = dlopen("libwim.so.15", RTLD_NOW | RTLD_LOCAL | RTLD_DEEPBIND))) {
		fprintf(stderr, "libwim.dll: %s\n", dlerror());
		abort();
	}
	if (!(func = dlsym(lib, name))) {
		fprintf(stderr, "libwim.dll: %s\n", dlerror());
		abort();
	}
	return func;
}

#define REAL(type, name) ((type)real(#name))

/* A copy of inbytes bytes of in, converted by iconv, with at least four zero bytes at its end. */
static void *convert(const char *to, const char *from, const void *in, size_t inbytes)
{
	iconv_t cd = iconv_open(to, from);
	size_t left = inbytes * 2 + 4;
	char *out = calloc(1, left), *op = out, *ip = (char *)in;

	if (cd == (iconv_t)-1 || !out)
		abort();
	iconv(cd, &ip, &inbytes, &op, &left);
	iconv_close(cd);
	return out;
}

/* A UTF-8 copy of a UTF-16 string, or NULL for NULL; free it with free(). */
static char *to_utf8(const utf16 *s)
{
	size_t n = 0;

	if (!s)
		return NULL;
	while (s[n])
		n++;
	return convert("UTF-8", "UTF-16LE", s, n * sizeof(utf16));
}

/* A UTF-16 copy of a UTF-8 string; free it with free(). */
static utf16 *to_utf16(const char *s)
{
	return convert("UTF-16LE", "UTF-8", s, strlen(s));
}

static char **to_utf8_array(const utf16 *const *strings, size_t count)
{
	char **out = calloc(count + 1, sizeof(char *));
	size_t i;

	if (!out)
		abort();
	for (i = 0; i < count; i++)
		out[i] = to_utf8(strings[i]);
	return out;
}

static void free_array(char **strings, size_t count)
{
	size_t i;

	for (i = 0; i < count; i++)
		free(strings[i]);
	free(strings);
}

int wimlib_open_wim_with_progress(const utf16 *wim_file, int open_flags, void **wim_ret, progress_func progfunc, void *progctx)
{
	char *path = to_utf8(wim_file);
	int ret = REAL(int (*)(const char *, int, void **, progress_func, void *), wimlib_open_wim_with_progress)(path, open_flags, wim_ret, progfunc, progctx);

	free(path);
	return ret;
}

int wimlib_open_wim(const utf16 *wim_file, int open_flags, void **wim_ret)
{
	return wimlib_open_wim_with_progress(wim_file, open_flags, wim_ret, NULL, NULL);
}

int wimlib_get_wim_info(void *wim, void *info)
{
	return REAL(int (*)(void *, void *), wimlib_get_wim_info)(wim, info);
}

/* The XML of a WIM is UTF-16 already. */
int wimlib_get_xml_data(void *wim, void **buf_ret, size_t *bufsize_ret)
{
	return REAL(int (*)(void *, void **, size_t *), wimlib_get_xml_data)(wim, buf_ret, bufsize_ret);
}

uint32_t wimlib_get_version(void)
{
	return REAL(uint32_t (*)(void), wimlib_get_version)();
}

int wimlib_reference_resource_files(void *wim, const utf16 *const *resource_wimfiles_or_globs, unsigned count, int ref_flags, int open_flags)
{
	char **files = to_utf8_array(resource_wimfiles_or_globs, count);
	int ret = REAL(int (*)(void *, char **, unsigned, int, int), wimlib_reference_resource_files)(wim, files, count, ref_flags, open_flags);

	free_array(files, count);
	return ret;
}

int wimlib_export_image(void *src_wim, int src_image, void *dest_wim, const utf16 *dest_name, const utf16 *dest_description, int export_flags)
{
	char *name = to_utf8(dest_name), *description = to_utf8(dest_description);
	int ret = REAL(int (*)(void *, int, void *, const char *, const char *, int), wimlib_export_image)(src_wim, src_image, dest_wim, name, description, export_flags);

	free(name);
	free(description);
	return ret;
}

int wimlib_create_new_wim(int ctype, void **wim_ret)
{
	return REAL(int (*)(int, void **), wimlib_create_new_wim)(ctype, wim_ret);
}

/* wimlib's texts are fixed, so each code's UTF-16 copy is made once and kept. */
const utf16 *wimlib_get_error_string(int code)
{
	static utf16 *texts[256];
	const char *text = REAL(const char *(*)(int), wimlib_get_error_string)(code);

	if (code < 0 || code >= 256)
		return to_utf16(text);
	if (!texts[code])
		texts[code] = to_utf16(text);
	return texts[code];
}

int wimlib_write(void *wim, const utf16 *path, int image, int write_flags, unsigned num_threads)
{
	char *p = to_utf8(path);
	int ret = REAL(int (*)(void *, const char *, int, int, unsigned), wimlib_write)(wim, p, image, write_flags, num_threads);

	free(p);
	return ret;
}

int wimlib_set_output_compression_type(void *wim, int ctype)
{
	return REAL(int (*)(void *, int), wimlib_set_output_compression_type)(wim, ctype);
}

void wimlib_register_progress_function(void *wim, progress_func progfunc, void *progctx)
{
	REAL(void (*)(void *, progress_func, void *), wimlib_register_progress_function)(wim, progfunc, progctx);
}

void wimlib_free(void *wim)
{
	REAL(void (*)(void *), wimlib_free)(wim);
}

int wimlib_extract_image(void *wim, int image, const utf16 *target, int extract_flags)
{
	char *t = to_utf8(target);
	int ret = REAL(int (*)(void *, int, const char *, int), wimlib_extract_image)(wim, image, t, extract_flags);

	free(t);
	return ret;
}

int wimlib_extract_paths(void *wim, int image, const utf16 *target, const utf16 *const *paths, int num_paths, int extract_flags)
{
	char *t = to_utf8(target), **p = to_utf8_array(paths, num_paths);
	int ret = REAL(int (*)(void *, int, const char *, char **, size_t, int), wimlib_extract_paths)(wim, image, t, p, num_paths, extract_flags);

	free(t);
	free_array(p, num_paths);
	return ret;
}

/* Points fields at the string members of a command; gives their count. */
static int string_fields(struct update_command *cmd, void **fields[3])
{
	switch (cmd->op) {
	case UPDATE_OP_ADD:
		fields[0] = &cmd->add.fs_source_path;
		fields[1] = &cmd->add.wim_target_path;
		fields[2] = &cmd->add.config_file;
		return 3;
	case UPDATE_OP_DELETE:
		fields[0] = &cmd->delete_.wim_path;
		return 1;
	case UPDATE_OP_RENAME:
		fields[0] = &cmd->rename.wim_source_path;
		fields[1] = &cmd->rename.wim_target_path;
		return 2;
	}
	return 0;
}

int wimlib_update_image(void *wim, int image, const struct update_command *cmds, int num_cmds, int update_flags)
{
	struct update_command *c = calloc(num_cmds ? num_cmds : 1, sizeof(*c));
	void **fields[3];
	int i, j, n, ret;

	if (!c)
		abort();
	for (i = 0; i < num_cmds; i++) {
		c[i] = cmds[i];
		for (j = 0, n = string_fields(&c[i], fields); j < n; j++)
			*fields[j] = to_utf8(*fields[j]);
	}
	ret = REAL(int (*)(void *, int, const struct update_command *, size_t, int), wimlib_update_image)(wim, image, c, num_cmds, update_flags);
	for (i = 0; i < num_cmds; i++)
		for (j = 0, n = string_fields(&c[i], fields); j < n; j++)
			free(*fields[j]);
	free(c);
	return ret;
}

int wimlib_overwrite(void *wim, int write_flags, unsigned num_threads)
{
	return REAL(int (*)(void *, int, unsigned), wimlib_overwrite)(wim, write_flags, num_threads);
}

int wimlib_add_image(void *wim, const utf16 *source, const utf16 *name, const utf16 *config_file, int add_flags)
{
	char *s = to_utf8(source), *n = to_utf8(name), *c = to_utf8(config_file);
	int ret = REAL(int (*)(void *, const char *, const char *, const char *, int), wimlib_add_image)(wim, s, n, c, add_flags);

	free(s);
	free(n);
	free(c);
	return ret;
}

int wimlib_set_default_compression_level(int ctype, unsigned compression_level)
{
	return REAL(int (*)(int, unsigned), wimlib_set_default_compression_level)(ctype, compression_level);
}

int wimlib_set_image_property(void *wim, int image, const utf16 *property_name, const utf16 *property_value)
{
	char *n = to_utf8(property_name), *v = to_utf8(property_value);
	int ret = REAL(int (*)(void *, int, const char *, const char *), wimlib_set_image_property)(wim, image, n, v);

	free(n);
	free(v);
	return ret;
}

int wimlib_global_init(int init_flags)
{
	return REAL(int (*)(int), wimlib_global_init)(init_flags);
}

void wimlib_global_cleanup(void)
{
	REAL(void (*)(void), wimlib_global_cleanup)();
}
