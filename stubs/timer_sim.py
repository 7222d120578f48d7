#!/usr/bin/env python3
"""Stand-in for the lubrication timer, a device these machines lack.

It sits on one end of a socat pty pair; the program opens the other end. Like the K-line it
echoes every byte it receives. It answers the 5-baud wake-up address with 12 bytes that hold the
key 0x6E 0x06, a block's read command with SENDING_DATA_TO_THE_PC, the block and its checksum,
takes a block write with READY_TO_RECEIVE_DATA, a checksum check and DATA_RECEIVED_CORRECTLY,
answers WRITE_TO_EEPROM with DATA_WRITTEN_TO_EEPROM and the heartbeat PC_STILL_PRESENT with
TIMER_STILL_PRESENT. Its blocks are data: writes change them, and every second the remaining
period counts down and, at 0, a grease cycle is counted. The EEPROM is the file STATEDIR/eeprom.
Lines written to the FIFO STATEDIR/control steer it: "set ID HEX" replaces a block, "silent 1"
makes it fall silent and "silent 0" brings it back, "fault 1" spoils the checksum and "fault 2"
the echo of its block replies, "fault 0" mends them.

usage: timer_sim.py PTY STATEDIR
"""
import os
import select
import sys
import time
import tty

ADDRESS = 0x33
SENDING_DATA_TO_THE_PC, READY_TO_RECEIVE_DATA, SENDING_DATA_TO_TIMER = 0x13, 0x10, 0x11
PC_STILL_PRESENT, TIMER_STILL_PRESENT = 0xF5, 0xF6
WRITE_TO_EEPROM, DATA_WRITTEN_TO_EEPROM, DATA_RECEIVED_CORRECTLY = 0xE1, 0xE3, 0x12

USERID, PRODUCTINFO, ERRORS, DAY6, GREENPAR, PDDYNAMIC, PDSTATIC, PARA, INOUT, ERRORCOUNT = range(100, 110)
READS = {0x20 + i: USERID + i for i in range(10)}
WRITES = {0x44: GREENPAR, 0x47: PARA}


def number(value, count):
    return value.to_bytes(count, 'big')


def text(value, count):
    return value.encode('ascii').ljust(count, b'\0')


def first_blocks():
    """The blocks of a timer fresh from the factory, laid out as the program's ComBlock classes read them."""
    return {
        USERID: bytearray(bytes([11]) + text('DEALER-0042', 12) + bytes([14, 3, 26]) + text('SERVICE-7', 12) + bytes([2, 11, 25])),
        PRODUCTINFO: bytearray(text('PN-4711-03', 10) + number(123456, 4) + bytes([1, 5])),
        ERRORS: bytearray(number(3, 4) + number(0x0011, 2)),
        DAY6: bytearray(number(1520, 4) + number(87, 4) + number(0, 2) + number(12, 4) + number(45, 2)),
        GREENPAR: bytearray(number(500, 2) + number(300, 2) + number(200, 2) + bytes([1])),
        PDDYNAMIC: bytearray(number(3600, 4) + number(250, 2) + number(3, 2) + number(0x0004, 2)),
        PDSTATIC: bytearray(16),
        PARA: bytearray(number(60, 2) + bytes([0x00, 0x00, 0x01, 0x01, 0x10, 0x00, 0x05, 50, 3]) + bytes(5)),
        INOUT: bytearray(8),
        ERRORCOUNT: bytearray(b''.join(number(n, 2) for n in (2, 1, 4, 0, 1, 0, 0, 5))),
    }


class Timer:
    def __init__(self, port, statedir):
        self.fd = os.open(port, os.O_RDWR | os.O_NOCTTY)
        tty.setraw(self.fd)
        self.eeprom = os.path.join(statedir, 'eeprom')
        control = os.path.join(statedir, 'control')
        if not os.path.exists(control):
            os.mkfifo(control)
        self.control = os.open(control, os.O_RDWR | os.O_NONBLOCK)
        self.pending = b''
        self.silent = False
        self.fault = 0
        self.blocks = first_blocks()
        if os.path.exists(self.eeprom):
            with open(self.eeprom) as f:
                for line in f:
                    ident, data = line.split()
                    self.blocks[int(ident)] = bytearray.fromhex(data)

    def send(self, data):
        os.write(self.fd, bytes(data))

    def receive(self, timeout=1.0):
        """One byte from the PC, echoed as the K-line does; None when none comes in time."""
        if not select.select([self.fd], [], [], timeout)[0]:
            return None
        byte = os.read(self.fd, 1)[0]
        if not self.silent:
            self.send([byte ^ 0xFF if self.fault == 2 and byte in READS else byte])
        return byte

    def tick(self):
        """The timer runs: the remaining period counts down, and at 0 a grease cycle is counted."""
        dynamic, day6 = self.blocks[PDDYNAMIC], self.blocks[DAY6]
        remaining = int.from_bytes(dynamic[0:4], 'big')
        if remaining <= 1:
            remaining = int.from_bytes(self.blocks[PARA][0:2], 'big') * 60
            day6[0:4] = number((int.from_bytes(day6[0:4], 'big') + 1) & 0xFFFFFFFF, 4)
        else:
            remaining -= 1
        dynamic[0:4] = number(remaining, 4)

    def steer(self):
        self.pending += os.read(self.control, 4096)
        while b'\n' in self.pending:
            line, self.pending = self.pending.split(b'\n', 1)
            words = line.decode().split()
            if words[:1] == ['set']:
                self.blocks[int(words[1])] = bytearray.fromhex(words[2])
            elif words[:1] == ['silent']:
                self.silent = words[1] == '1'
            elif words[:1] == ['fault']:
                self.fault = int(words[1])

    def take_block(self, command):
        """A block write: READY_TO_RECEIVE_DATA, then SENDING_DATA_TO_TIMER, the block and its checksum."""
        ident = WRITES[command]
        size = len(self.blocks[ident])
        self.send([READY_TO_RECEIVE_DATA])
        frame = []
        while len(frame) < size + 2:
            byte = self.receive()
            if byte is None:
                return
            frame.append(byte)
        data = frame[1:size + 1]
        if frame[0] == SENDING_DATA_TO_TIMER and sum(data) & 0xFF == frame[size + 1]:
            self.blocks[ident] = bytearray(data)
            self.send([DATA_RECEIVED_CORRECTLY])

    def answer(self, byte):
        if byte == ADDRESS:
            self.send([0x55, 0x6E, 0x06] + [0] * 9)
        elif byte == PC_STILL_PRESENT:
            self.send([TIMER_STILL_PRESENT])
        elif byte == WRITE_TO_EEPROM:
            with open(self.eeprom, 'w') as f:
                for ident, data in sorted(self.blocks.items()):
                    f.write('%d %s\n' % (ident, data.hex()))
            self.send([DATA_WRITTEN_TO_EEPROM])
        elif byte in READS:
            data = self.blocks[READS[byte]]
            self.send([SENDING_DATA_TO_THE_PC] + list(data) + [(sum(data) + (self.fault == 1)) & 0xFF])
        elif byte in WRITES:
            self.take_block(byte)

    def run(self):
        next_tick = time.monotonic() + 1
        while True:
            ready = select.select([self.fd, self.control], [], [], 0.1)[0]
            if time.monotonic() >= next_tick:
                next_tick += 1
                self.tick()
            if self.control in ready:
                self.steer()
            if self.fd in ready:
                byte = self.receive(0)
                if byte is not None and not self.silent:
                    self.answer(byte)


if __name__ == '__main__':
    Timer(sys.argv[1], sys.argv[2]).run()
