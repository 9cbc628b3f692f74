#!/usr/bin/env python3
"""Stand-in for the adapter on the serial line (there is no adapter hardware here).

It runs behind a pseudo-terminal (socat EXEC), reads the frames Message.creat builds from its
standard input (CC DD, length = data + 1, type, data, checksum = low byte of length + type + data),
writes a line per frame to its log (first argument, default adapter.log) and answers on its
standard output as the adapter does (AA BB, length, data whose first byte is the type, checksum =
low byte of length + data)."""
import os
import sys

VERSION = (1, 0, 5)


def reply(data):
    frame = bytes([0xAA, 0xBB, len(data)]) + bytes(data)
    os.write(1, frame + bytes([(len(data) + sum(data)) & 0xFF]))


def handle(kind, data, log):
    if kind == 255:
        log("version request")
        reply([255, *VERSION])
    elif kind == 1 and len(data) == 8:
        log("add keyboard vid %02X%02X pid %02X%02X key1 index %d size %d key2 index %d size %d"
            % (data[0], data[1], data[2], data[3], data[4], data[6], data[5], data[7]))
        reply([254])
    elif kind == 2 and len(data) == 12:
        log("add mouse vid %02X%02X pid %02X%02X key index %d size %d x index %d size %d"
            " y index %d size %d wheel index %d size %d"
            % (data[0], data[1], data[2], data[3], data[4], data[8], data[5], data[9],
               data[6], data[10], data[7], data[11]))
        reply([254])
    elif kind == 0:
        log("reboot " + data.hex(" "))
    else:
        log("unknown frame type %d: %s" % (kind, data.hex(" ")))


def main():
    log_file = open(sys.argv[1] if len(sys.argv) > 1 else "adapter.log", "a")

    def log(line):
        log_file.write(line + "\n")
        log_file.flush()

    buf = bytearray()
    while True:
        chunk = os.read(0, 256)
        if not chunk:
            return
        buf += chunk
        while True:
            start = buf.find(b"\xcc\xdd")
            if start < 0:
                del buf[:-1]
                break
            del buf[:start]
            if len(buf) < 3 or len(buf) < 4 + buf[2]:
                break
            length = buf[2]
            frame = bytes(buf[:4 + length])
            del buf[:4 + length]
            kind, data, check = frame[3], frame[4:3 + length], frame[3 + length]
            if length == 0 or (length + kind + sum(data)) & 0xFF != check:
                log("bad checksum, dropped: " + frame.hex(" "))
                continue
            handle(kind, data, log)


if __name__ == "__main__":
    main()
