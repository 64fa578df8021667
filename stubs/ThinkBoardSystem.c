/* Stand-in for the drawing app ThinkBoardSystem.exe that TBExec starts, built by setup.sh into the
 * install folder. It prints the options it got and the save folder lines (P=, M=) of
 * <its folder>/sData/OCS.ini (Shift_JIS, shown as UTF-8), then runs until a line or the end of
 * input on its stdin. It is a native program so that, seen from TBExec, its process name is
 * ThinkBoardSystem (under Mono a managed process seen from another one is named mono-sgen). */
#include <iconv.h>
#include <libgen.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

int main(int argc, char **argv)
{
    printf("ThinkBoardSystem options:");
    for (int i = 1; i < argc; i++)
        printf(" %s", argv[i]);
    printf("\n");

    char exePath[4096], iniPath[4200];
    ssize_t length = readlink("/proc/self/exe", exePath, sizeof exePath - 1);
    exePath[length > 0 ? length : 0] = '\0';
    snprintf(iniPath, sizeof iniPath, "%s/sData/OCS.ini", dirname(exePath));
    FILE *ini = fopen(iniPath, "r");
    if (ini != NULL) {
        iconv_t toUtf8 = iconv_open("UTF-8", "CP932");
        char line[2048], text[8192];
        while (fgets(line, sizeof line, ini) != NULL) {
            if (strncmp(line, "P=", 2) != 0 && strncmp(line, "M=", 2) != 0)
                continue;
            char *in = line, *out = text;
            size_t inLeft = strlen(line), outLeft = sizeof text - 1;
            iconv(toUtf8, &in, &inLeft, &out, &outLeft);
            *out = '\0';
            fputs(text, stdout);
        }
        iconv_close(toUtf8);
        fclose(ini);
    }
    fflush(stdout);

    int c;
    while ((c = getchar()) != EOF && c != '\n')
        ;
    return 0;
}
