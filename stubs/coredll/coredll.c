/*
 * Stand-in for the Pocket PC's coredll.dll, built as libCoredll.so and libcoredll.so so that
 * WinCE's DllImports load it under Mono. It holds only the calls the program makes:
 * - the registry: keys and values live in a text file named by the COREDLL_REGISTRY setting
 *   (default "registry.txt" in the working folder), one value a line:
 *   <root>\<key path>|<value name>|<type>|<data in hex>, with <root> as HKEY_CURRENT_USER etc.;
 * - programs started with posix_spawn, waited for, and Sleep;
 * - shortcut files ("<count>#<target>") read by SHGetShortcutTarget;
 * - module and icon handles for the tray icon.
 * Device paths ("\tmp\a.exe") are used with '/' in place of '\'.
 */
#include <errno.h>
#include <spawn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_MORE_DATA 234
#define WAIT_OBJECT_0 0
#define WAIT_TIMEOUT 0x102
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu
#define MAX_KEYS 64
#define MAX_LINE 8192

extern char **environ;

static char *open_keys[MAX_KEYS];

static const char *registry_file(void)
{
	const char *name = getenv("COREDLL_REGISTRY");
	return name && *name ? name : "registry.txt";
}

static const char *root_name(unsigned int root)
{
	switch (root) {
	case 0x80000000u: return "HKEY_CLASSES_ROOT";
	case 0x80000001u: return "HKEY_CURRENT_USER";
	case 0x80000002u: return "HKEY_LOCAL_MACHINE";
	case 0x80000003u: return "HKEY_USERS";
	}
	return NULL;
}

static void device_path(char *path)
{
	for (; *path; path++)
		if (*path == '\\')
			*path = '/';
}

/* Splits a registry line into key, value name, type and hex data; 0 if it is no value line. */
static int split_line(char *line, char **key, char **name, unsigned int *type, char **hex)
{
	char *bar1 = strchr(line, '|'), *bar2, *bar3;
	if (!bar1 || !(bar2 = strchr(bar1 + 1, '|')) || !(bar3 = strchr(bar2 + 1, '|')))
		return 0;
	*bar1 = *bar2 = *bar3 = 0;
	*key = line;
	*name = bar1 + 1;
	*type = (unsigned int)strtoul(bar2 + 1, NULL, 10);
	*hex = bar3 + 1;
	(*hex)[strcspn(*hex, "\r\n")] = 0;
	return 1;
}

static char *key_of(unsigned int handle)
{
	return handle >= 1 && handle <= MAX_KEYS ? open_keys[handle - 1] : NULL;
}

int RegOpenKeyEx(unsigned int root, const char *path, unsigned int options, unsigned int sam,
	unsigned int *result)
{
	char wanted[MAX_LINE], line[MAX_LINE], *key, *name, *hex;
	unsigned int type;
	int found = 0;
	FILE *file;
	const char *rootName = root_name(root);
	*result = 0;
	if (!rootName)
		return ERROR_INVALID_HANDLE;
	snprintf(wanted, sizeof wanted, "%s\\%s", rootName, path ? path : "");
	file = fopen(registry_file(), "r");
	while (file && !found && fgets(line, sizeof line, file))
		found = split_line(line, &key, &name, &type, &hex) && strcasecmp(key, wanted) == 0;
	if (file)
		fclose(file);
	if (!found)
		return ERROR_FILE_NOT_FOUND;
	for (int i = 0; i < MAX_KEYS; i++) {
		if (!open_keys[i]) {
			open_keys[i] = strdup(wanted);
			*result = (unsigned int)i + 1;
			return ERROR_SUCCESS;
		}
	}
	return ERROR_INVALID_HANDLE;
}

int RegCloseKey(unsigned int handle)
{
	char *key = key_of(handle);
	if (!key)
		return ERROR_INVALID_HANDLE;
	free(key);
	open_keys[handle - 1] = NULL;
	return ERROR_SUCCESS;
}

int RegQueryValueEx(unsigned int handle, const char *valueName, void *reserved, unsigned int *type,
	unsigned char *data, unsigned int *size)
{
	char line[MAX_LINE], *key, *name, *hex;
	unsigned int lineType;
	int status = ERROR_FILE_NOT_FOUND;
	const char *wanted = key_of(handle);
	FILE *file;
	if (!wanted)
		return ERROR_INVALID_HANDLE;
	file = fopen(registry_file(), "r");
	while (file && status == ERROR_FILE_NOT_FOUND && fgets(line, sizeof line, file)) {
		if (!split_line(line, &key, &name, &lineType, &hex) || strcasecmp(key, wanted) != 0
			|| strcasecmp(name, valueName ? valueName : "") != 0)
			continue;
		unsigned int length = (unsigned int)strlen(hex) / 2;
		if (type)
			*type = lineType;
		status = ERROR_SUCCESS;
		if (data && length > *size)
			status = ERROR_MORE_DATA;
		else if (data)
			for (unsigned int i = 0; i < length; i++)
				sscanf(hex + 2 * i, "%2hhx", &data[i]);
		*size = length;
	}
	if (file)
		fclose(file);
	return status;
}

int RegSetValueEx(unsigned int handle, const char *valueName, unsigned int reserved,
	unsigned int type, const unsigned char *data, unsigned int size)
{
	char line[MAX_LINE], copy[MAX_LINE], *key, *name, *hex, temp[4096];
	unsigned int lineType;
	const char *wanted = key_of(handle);
	FILE *in, *out;
	if (!wanted || size * 2 + strlen(wanted) + 64 > MAX_LINE)
		return ERROR_INVALID_HANDLE;
	snprintf(temp, sizeof temp, "%s.new", registry_file());
	if (!(out = fopen(temp, "w")))
		return ERROR_FILE_NOT_FOUND;
	in = fopen(registry_file(), "r");
	while (in && fgets(line, sizeof line, in)) {
		strcpy(copy, line);
		if (!split_line(copy, &key, &name, &lineType, &hex) || strcasecmp(key, wanted) != 0
			|| strcasecmp(name, valueName ? valueName : "") != 0)
			fputs(line, out);
	}
	if (in)
		fclose(in);
	fprintf(out, "%s|%s|%u|", wanted, valueName ? valueName : "", type);
	for (unsigned int i = 0; i < size; i++)
		fprintf(out, "%02x", data[i]);
	fputs("\n", out);
	fclose(out);
	return rename(temp, registry_file()) == 0 ? ERROR_SUCCESS : ERROR_FILE_NOT_FOUND;
}

typedef struct {
	void *hProcess;
	void *hThread;
	unsigned int dwProcessId;
	unsigned int dwThreadId;
} PROCESS_INFORMATION;

int CreateProcess(const char *program, const char *commandLine, void *processAttributes,
	void *threadAttributes, void *inheritHandles, unsigned int flags, void *environment,
	void *currentDirectory, void *startupInfo, PROCESS_INFORMATION *info)
{
	char path[4096];
	char *argv[3] = { path, NULL, NULL };
	pid_t pid;
	if (!program)
		return 0;
	snprintf(path, sizeof path, "%s", program);
	device_path(path);
	if (commandLine && *commandLine)
		argv[1] = (char *)commandLine;
	if (posix_spawn(&pid, path, NULL, NULL, argv, environ) != 0)
		return 0;
	info->hProcess = info->hThread = (void *)(long)pid;
	info->dwProcessId = info->dwThreadId = (unsigned int)pid;
	return 1;
}

unsigned int WaitForSingleObject(void *handle, unsigned int milliseconds)
{
	pid_t pid = (pid_t)(long)handle;
	struct timespec tick = { 0, 10 * 1000000 };
	for (unsigned long waited = 0;; waited += 10) {
		pid_t done = waitpid(pid, NULL, milliseconds == INFINITE ? 0 : WNOHANG);
		if (done == pid || (done < 0 && errno == ECHILD))
			return WAIT_OBJECT_0;
		if (done < 0 && errno != EINTR)
			return WAIT_FAILED;
		if (milliseconds != INFINITE && waited >= milliseconds)
			return WAIT_TIMEOUT;
		if (done == 0)
			nanosleep(&tick, NULL);
	}
}

void Sleep(unsigned int milliseconds)
{
	usleep((useconds_t)milliseconds * 1000);
}

/* Strings arrive as UTF-16 (CharSet.Unicode), so the target is written into the caller's buffer;
 * the file itself is UTF-8. */
int SHGetShortcutTarget(const unsigned short *shortcut, unsigned short *target, int maxChars)
{
	char path[4096], text[4096], *hash;
	unsigned char *c;
	int length = 0;
	FILE *file;
	for (; *shortcut && length < (int)sizeof path - 4; shortcut++) {
		if (*shortcut < 0x80) {
			path[length++] = (char)*shortcut;
		} else if (*shortcut < 0x800) {
			path[length++] = (char)(0xC0 | *shortcut >> 6);
			path[length++] = (char)(0x80 | (*shortcut & 0x3F));
		} else {
			path[length++] = (char)(0xE0 | *shortcut >> 12);
			path[length++] = (char)(0x80 | (*shortcut >> 6 & 0x3F));
			path[length++] = (char)(0x80 | (*shortcut & 0x3F));
		}
	}
	path[length] = 0;
	device_path(path);
	if (!(file = fopen(path, "r")))
		return 0;
	length = fgets(text, sizeof text, file) != NULL;
	fclose(file);
	if (!length || !(hash = strchr(text, '#')) || maxChars < 1)
		return 0;
	hash[strcspn(hash, "\r\n")] = 0;
	for (length = 0, c = (unsigned char *)hash + 1; *c && length < maxChars - 1; length++) {
		if (*c < 0x80)
			target[length] = *c++;
		else if (*c < 0xE0 && c[1])
			target[length] = (unsigned short)((*c & 0x1F) << 6 | (c[1] & 0x3F)), c += 2;
		else if (c[1] && c[2])
			target[length] = (unsigned short)((*c & 0x0F) << 12 | (c[1] & 0x3F) << 6 | (c[2] & 0x3F)), c += 3;
		else
			break;
	}
	target[length] = 0;
	return 1;
}

void *GetModuleHandle(const char *moduleName)
{
	static char module;
	return &module;
}

/* The icon is drawn by the tray stand-in; this gives a handle for the named resource. */
void *LoadImage(void *module, const char *name, unsigned int type, int width, int height,
	unsigned int flags)
{
	static char icon;
	return module && name ? &icon : NULL;
}
