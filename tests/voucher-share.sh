#!/usr/bin/env bash
# Builds VoucherShare and runs it as its caller does: input on standard input, the answer on standard output.
cd "$(dirname "$0")/.." && dotnet build -v q src/external/windows-voucher-share >/dev/null || exit 1
export LANG=C.UTF-8; exe=src/external/windows-voucher-share/bin/Debug/net48/VoucherShare.exe; sheet=$(mktemp)
pass=0 fail=0
check() { if [ "$2" = "$3" ]; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAIL $1: [$2] not [$3]"; fi; }
input() { printf '%s\n%s\n%s' "$1" "${2:-Voucher 1234}" "$1"; }
p=/neighborhood/interior-checkout/voucher/ t=$(printf 'A%.0s' {1..40})_-9 h=https://voucher-primary.example
good=$h$p$t
# The window closes itself after 120 s; Mono may warn on stderr before the sheet.
check share "$(input $good | timeout 150 xvfb-run -a mono $exe 2>$sheet; echo $?)" "READY
0"
check sheet "$(tail -n5 $sheet)" "OBSAVEL 가상 상품권
가상 체험용 · 실제 매장 사용 불가
Voucher 1234
$good
$good"
check unavailable "$(input https://voucher-secondary.example$p$t | env -u DISPLAY mono $exe; echo $?)" "UNAVAILABLE
1"
# Refused: one input a rule in Main; the last fills the 4600-character buffer, its link line padded with spaces that Uri trims.
for bad in "$good" "$(input http://voucher-primary.example$p$t)" "$(input https://other.example$p$t)" \
  "$(input $h:8443$p$t)" "$(input https://u@voucher-primary.example$p$t)" "$(input "$good?a=1")" "$(input "$good#f")" \
  "$(input $h$p${t:1})" "$good
Voucher" "$(input $good "$(printf 'x%.0s' {1..3985})")" "$(printf ' %.0s' {1..400})$(input $good "$(printf 'x%.0s' {1..3970})")y"; do
  check "refused #$((n+=1))" "$(printf %s "$bad" | mono $exe; echo $?)" 2
done
rm -f $sheet; echo "$pass passed, $fail failed"; [ $fail = 0 ]
