# A bare end of a pseudo-terminal for the tests, playing a device that answers nothing by itself:
# prints the port, writes each hex line read on stdin to it and prints what arrives as hex.
import os, sys, threading, tty

master, slave = os.openpty()
tty.setraw(slave)
print(os.ttyname(slave), flush=True)


def forward_arrivals():
    while True:
        print(os.read(master, 4096).hex(), flush=True)


threading.Thread(target=forward_arrivals, daemon=True).start()
for line in sys.stdin:
    os.write(master, bytes.fromhex(line.strip()))
