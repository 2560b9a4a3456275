/* Plain stand-in for the Windows print spooler (winspool.drv) off Windows. EnumPortsA at level 2
   lists the port names in the text file that WINSPOOL_PORTS names, one a line. */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
    char *pPortName;
    char *pMonitorName;
    char *pDescription;
    int fPortType;
    int Reserved;
} PORT_INFO_2;

/* Counts the table's names and the bytes of their strings; given records, also fills one record a
   name, pointing at its string copied into names. */
static int ScanPorts(FILE *table, PORT_INFO_2 *records, char *names, int *bytes)
{
    char line[256];
    int count = 0;

    rewind(table);
    *bytes = 0;
    while (fgets(line, sizeof line, table))
    {
        line[strcspn(line, "\r\n")] = '\0';
        if (line[0] != '\0')
        {
            if (records)
            {
                memset(&records[count], 0, sizeof *records);
                records[count].pPortName = strcpy(names + *bytes, line);
            }
            *bytes += strlen(line) + 1;
            count++;
        }
    }
    return count;
}

int EnumPortsA(const char *pName, int Level, void *lpbPorts, int cbBuf, int *pcbNeeded, int *pcReturned)
{
    const char *path = getenv("WINSPOOL_PORTS");
    FILE *table;
    int bytes, count;

    if (!path)
    {
        errno = EINVAL;
        return 0;
    }
    table = fopen(path, "r");
    if (!table)
    {
        return 0;
    }
    count = ScanPorts(table, NULL, NULL, &bytes);
    *pcbNeeded = count * sizeof(PORT_INFO_2) + bytes;
    if (cbBuf >= *pcbNeeded)
    {
        *pcReturned = ScanPorts(table, lpbPorts, (char *)lpbPorts + count * sizeof(PORT_INFO_2), &bytes);
    }
    fclose(table);
    return cbBuf >= *pcbNeeded;
}
