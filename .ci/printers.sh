#!/bin/sh
# Sets up CUPS for runs that print (run as root; cupsd runs without systemd). Needs Debian's cups and
# printer-driver-cups-pdf. Makes one cups-pdf queue named "Microsoft Print to PDF" and the default printer:
# the program's Mail job prints to that name, and Mono accepts it only from a CUPS queue of exactly that name.
# lpadmin refuses the name (spaces), so printers.conf is written while cupsd is stopped (DeviceURI cups-pdf:/,
# no PPD: a raw queue, cups-pdf turns the PostScript Mono sends into a PDF under ~/PDF of the printing user).
# Safe to run again: leaves a running cupsd with that queue alone.
set -e
QUEUE="Microsoft Print to PDF"
if pidof cupsd >/dev/null && lpstat -d 2>/dev/null | grep -q "$QUEUE"; then
    exit 0
fi
if pidof cupsd >/dev/null; then
    kill $(pidof cupsd)
    while pidof cupsd >/dev/null; do sleep 0.2; done
fi
cat > /etc/cups/printers.conf <<CONF
<DefaultPrinter $QUEUE>
Info $QUEUE
DeviceURI cups-pdf:/
State Idle
Accepting Yes
Shared No
</DefaultPrinter>
CONF
chmod 600 /etc/cups/printers.conf
cupsd
i=0
until lpstat -d 2>/dev/null | grep -q "$QUEUE"; do
    i=$((i + 1)); [ $i -gt 50 ] && { echo "cupsd did not come up with $QUEUE" >&2; exit 1; }
    sleep 0.2
done
