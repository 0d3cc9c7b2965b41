/* Stand-in of the native settings store KfxConfigIO.dll. The values live in a plain text file
   named by the environment variable KFXCONFIGIO_FILE, one a line, as
   <category path>\<name>=<value>; names are compared without regard to case. Functions return
   0 on success and non-zero for a missing value or a failed write. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#if defined(__i386__)
#define KCIO_API __attribute__((stdcall))
#else
#define KCIO_API
#endif

#define KCIO_LINE 4096

/* The value part of a line of category\name, or NULL when the line holds another value. */
static const char *value_of(const char *line, const char *category, const char *name)
{
  size_t category_len = strlen(category);
  size_t name_len = strlen(name);
  if (strncasecmp(line, category, category_len) != 0 || line[category_len] != '\\')
    return NULL;
  line += category_len + 1;
  if (strncasecmp(line, name, name_len) != 0 || line[name_len] != '=')
    return NULL;
  return line + name_len + 1;
}

/* Copies the stored value into value, of KCIO_LINE bytes; returns 0 when there is none. */
static int find_value(const char *category, const char *name, char *value)
{
  const char *path = getenv("KFXCONFIGIO_FILE");
  char line[KCIO_LINE];
  const char *found = NULL;
  FILE *file;
  if (path == NULL || (file = fopen(path, "r")) == NULL)
    return 0;
  while (found == NULL && fgets(line, sizeof line, file) != NULL)
  {
    line[strcspn(line, "\r\n")] = '\0';
    if ((found = value_of(line, category, name)) != NULL)
      strcpy(value, found);
  }
  fclose(file);
  return found != NULL;
}

/* Rewrites the file with the value replaced, or added at its end. */
static int store_value(const char *category, const char *name, const char *value)
{
  const char *path = getenv("KFXCONFIGIO_FILE");
  char line[KCIO_LINE];
  char *text = NULL;
  size_t size = 0;
  int stored = 0;
  int written;
  FILE *file;
  FILE *out;
  if (path == NULL || (out = open_memstream(&text, &size)) == NULL)
    return 1;
  if ((file = fopen(path, "r")) != NULL)
  {
    while (fgets(line, sizeof line, file) != NULL)
    {
      line[strcspn(line, "\r\n")] = '\0';
      if (value_of(line, category, name) != NULL)
      {
        if (!stored)
          fprintf(out, "%s\\%s=%s\n", category, name, value);
        stored = 1;
      }
      else
        fprintf(out, "%s\n", line);
    }
    fclose(file);
  }
  if (!stored)
    fprintf(out, "%s\\%s=%s\n", category, name, value);
  fclose(out);
  if ((file = fopen(path, "w")) == NULL)
  {
    free(text);
    return 1;
  }
  written = fwrite(text, 1, size, file) == size;
  written = (fclose(file) == 0) && written;
  free(text);
  return !written;
}

/* With a null value buffer, sets *size to the length the value needs, terminator included. */
int KCIO_API KCIO_GetConfigParamStr(const char *category, const char *name, char *value, int *size,
                                    const char *default_value)
{
  char found[KCIO_LINE];
  const char *result = find_value(category, name, found) ? found : default_value;
  if (result == NULL)
    return 1;
  if (value == NULL)
    *size = (int)strlen(result) + 1;
  else
    snprintf(value, (size_t)*size, "%s", result);
  return 0;
}

int KCIO_API KCIO_SetConfigParamStr(const char *category, const char *name, const char *value)
{
  return store_value(category, name, value);
}

/* A stored value that is not a whole number counts as missing. */
int KCIO_API KCIO_GetConfigParamInt(const char *category, const char *name, int *value,
                                    const int *default_value)
{
  char found[KCIO_LINE];
  char *end;
  long number;
  if (find_value(category, name, found))
  {
    number = strtol(found, &end, 10);
    if (end != found && *end == '\0')
    {
      *value = (int)number;
      return 0;
    }
  }
  if (default_value == NULL)
    return 1;
  *value = *default_value;
  return 0;
}

int KCIO_API KCIO_SetConfigParamInt(const char *category, const char *name, int value)
{
  char text[16];
  snprintf(text, sizeof text, "%d", value);
  return store_value(category, name, text);
}
