/*
 * A stand-in for the servo drive, for tests: a plain device on a serial line, not a model of any
 * product. It answers the Modbus RTU requests GalriTec sends (function codes 03, 06 and 0x10) from
 * a table of 65536 registers per axis, and reflects the program's writes where the program reads
 * them back:
 *   2000 servo (0 on, 1 off) -> 2021 bit 3;  0x200C authority (0, 1, 2, 0x6677) -> 2020 bits 7-9;
 *   a write to ADDRESS | 0x8000 is stored at ADDRESS;  2050 selects the history entry whose 16
 *   registers 2055.. then hold;  1 to 2001 clears the history entries;  2217 (the last word of the
 *   scope mode block at 2210) 2 or 4 starts a capture, done at once: 2020 bits 4-5 (ready) set;
 *   1 stops it and clears them.
 *
 *   drive PORT [STATION [AXES]] [ADDRESS=VALUE ...]
 *
 * PORT is the drive's end of the serial line (a socat pty pair here). The axes answer at stations
 * STATION..STATION+AXES-1 (station 1 and one axis if not given); other stations get no answer, nor does a request
 * with a bad CRC or another function code. ADDRESS=VALUE presets a register on every axis (C
 * numbers: 2150=0x1002). Once the port is open it prints "ready"; then, one line each on stdin:
 *   set ADDRESS VALUE [STATION]   answers "ok"
 *   get ADDRESS [STATION]         answers the value
 *   noise                         answers "ok"; the next reply goes out with a broken CRC
 * It ends when stdin closes.
 */
#include <fcntl.h>
#include <poll.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <unistd.h>

#define MAX_AXES 8

static unsigned short regs[MAX_AXES][65536];
static int first_station = 1, axes = 1, noise;

static unsigned short crc16(const unsigned char *data, int length)
{
    unsigned short crc = 0xFFFF;
    for (int i = 0; i < length; i++)
    {
        crc ^= data[i];
        for (int bit = 0; bit < 8; bit++)
            crc = (crc & 1) ? (crc >> 1) ^ 0xA001 : crc >> 1;
    }
    return crc;
}

static void write_register(unsigned short *axis, int address, unsigned short value)
{
    address &= 0x7FFF;
    axis[address] = value;
    if (address == 2000)
        axis[2021] = value == 0 ? axis[2021] | 0x0008 : axis[2021] & ~0x0008;
    else if (address == 0x200C)
        axis[2020] = (axis[2020] & ~0x0380) | ((value == 0x6677 ? 3 : value & 7) << 7);
    else if (address == 2050 && value <= 65536 - 16)
        memcpy(&axis[2055], &axis[value], 16 * sizeof(unsigned short));
    else if (address == 2001 && value == 1)
    {
        memset(&axis[0x00C8], 0, 0x30 * sizeof(unsigned short));
        memset(&axis[0x0360], 0, 0x80 * sizeof(unsigned short));
    }
    else if (address == 2217 && (value == 2 || value == 4))
        axis[2020] |= 0x0030;
    else if (address == 2217 && value == 1)
        axis[2020] &= ~0x0030;
}

/* Answers one whole request frame; returns the reply length, 0 for no reply. */
static int answer(const unsigned char *request, int length, unsigned char *reply)
{
    int station = request[0] - first_station;
    if (station < 0 || station >= axes || crc16(request, length) != 0)
        return 0;
    unsigned short *axis = regs[station];
    int address = request[2] << 8 | request[3];
    int word = request[4] << 8 | request[5]; /* the count for 03 and 0x10, the value for 06 */
    int n;
    if (request[1] == 0x03)
    {
        if (word < 1 || word > 125)
            return 0;
        memcpy(reply, request, 2);
        reply[2] = (unsigned char)(2 * word);
        for (int i = 0; i < word; i++)
        {
            unsigned short value = axis[(address + i) & 0xFFFF];
            reply[3 + 2 * i] = value >> 8;
            reply[4 + 2 * i] = value & 0xFF;
        }
        n = 3 + 2 * word;
    }
    else
    {
        if (request[1] == 0x10 && request[6] != 2 * word)
            return 0;
        if (request[1] == 0x06)
            write_register(axis, address, (unsigned short)word);
        else
            for (int i = 0; i < word; i++)
                write_register(axis, address + i, request[7 + 2 * i] << 8 | request[8 + 2 * i]);
        memcpy(reply, request, 6);
        n = 6;
    }
    unsigned short crc = crc16(reply, n) ^ (noise ? 0xFFFF : 0);
    noise = 0;
    reply[n] = crc & 0xFF;
    reply[n + 1] = crc >> 8;
    return n + 2;
}

/* Length of the frame that starts in frame[0..have), 0 while it is not yet known, -1 if never. */
static int frame_length(const unsigned char *frame, int have)
{
    if (have < 2)
        return 0;
    if (frame[1] == 0x03 || frame[1] == 0x06)
        return 8;
    if (frame[1] != 0x10)
        return -1;
    return have < 7 ? 0 : 9 + frame[6];
}

static void command(char *line)
{
    char verb[16];
    int address = 0, value = 0, station = first_station;
    int fields = sscanf(line, "%15s %i %i %i", verb, &address, &value, &station);
    if (fields < 1)
        return;
    if (strcmp(verb, "get") == 0 && fields >= 2)
    {
        if (fields >= 3)
            station = value;
        station -= first_station;
        printf("%d\n", station >= 0 && station < axes ? regs[station][address & 0xFFFF] : -1);
    }
    else if (strcmp(verb, "set") == 0 && fields >= 3 && station - first_station >= 0 && station - first_station < axes)
    {
        regs[station - first_station][address & 0xFFFF] = (unsigned short)value;
        printf("ok\n");
    }
    else if (strcmp(verb, "noise") == 0)
    {
        noise = 1;
        printf("ok\n");
    }
    else
        printf("?\n");
    fflush(stdout);
}

int main(int argc, char **argv)
{
    int arg = 2;
    if (argc < 2)
    {
        fprintf(stderr, "usage: drive PORT [STATION [AXES]] [ADDRESS=VALUE ...]\n");
        return 2;
    }
    if (arg < argc && !strchr(argv[arg], '='))
        first_station = atoi(argv[arg++]);
    if (arg < argc && !strchr(argv[arg], '='))
        axes = atoi(argv[arg++]);
    if (axes < 1 || axes > MAX_AXES)
        axes = 1;
    for (; arg < argc; arg++)
    {
        char *equals = strchr(argv[arg], '=');
        if (equals)
            for (int i = 0; i < axes; i++)
                regs[i][strtol(argv[arg], NULL, 0) & 0xFFFF] = (unsigned short)strtol(equals + 1, NULL, 0);
    }

    int port = open(argv[1], O_RDWR | O_NOCTTY);
    if (port < 0)
    {
        perror(argv[1]);
        return 1;
    }
    struct termios tio;
    if (tcgetattr(port, &tio) == 0)
    {
        cfmakeraw(&tio);
        tcsetattr(port, TCSANOW, &tio);
    }
    printf("ready\n");
    fflush(stdout);

    unsigned char frame[512], reply[512];
    char line[256];
    int have = 0, line_length = 0;
    struct pollfd fds[2] = { { port, POLLIN, 0 }, { 0, POLLIN, 0 } };
    for (;;)
    {
        /* A pause of 100 ms within a frame ends it, as the silent interval does on a real line. */
        if (poll(fds, 2, have > 0 ? 100 : -1) == 0)
            have = 0;
        if (fds[1].revents)
        {
            int got = read(0, line + line_length, sizeof line - 1 - line_length);
            if (got <= 0)
                return 0;
            line_length += got;
            char *end;
            while ((end = memchr(line, '\n', line_length)))
            {
                *end = 0;
                command(line);
                line_length -= end + 1 - line;
                memmove(line, end + 1, line_length);
            }
            if (line_length == sizeof line - 1)
                line_length = 0;
        }
        if (fds[0].revents)
        {
            int got = read(port, frame + have, sizeof frame - have);
            if (got <= 0)
                return 1;
            have += got;
            int length;
            while ((length = frame_length(frame, have)) != 0 && have >= length)
            {
                if (length < 0)
                {
                    have = 0;
                    break;
                }
                int n = answer(frame, length, reply);
                if (n > 0 && write(port, reply, n) != n)
                    perror("write");
                have -= length;
                memmove(frame, frame + length, have);
            }
        }
    }
}
