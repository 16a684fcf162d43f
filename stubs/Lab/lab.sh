#!/bin/sh
# Stand-in for the lab program, which is not part of this project: it only records that it was
# started, where, and with what arguments, in lab.log in its working directory.
echo "lab started in $(pwd) with arguments: $*" >> lab.log
