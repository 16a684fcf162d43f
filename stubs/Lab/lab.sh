#!/bin/sh
# Stand-in for the lab program, which is not part of this project: it only records that it was
# started, where, and with how many and what arguments, in lab.log in its working directory.
echo "lab started in $(pwd) with $# argument(s): $*" >> lab.log
